/*
 * A trigger child that stops collisions between anything entering it and the parent's collider,
 * restoring them on exit.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{

	void Start()
	{
	
	}

	void Update()
	{
	
	}

	/// <summary>
	/// Restores collisions with this object's own collider once contact ends.
	/// </summary>
	void OnCollisionExit(Collision collision)
	{
		Physics.IgnoreCollision(collision.collider, GetComponent<Collider>(), false);
	}


	void OnTriggerEnter(Collider other)
	{
		Physics.IgnoreCollision(other, transform.parent.gameObject.GetComponent<Collider>());
	}


	void OnTriggerExit(Collider other)
	{
		Physics.IgnoreCollision(other, transform.parent.gameObject.GetComponent<Collider>(), false);
	}
}
