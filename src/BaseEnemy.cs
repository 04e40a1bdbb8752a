/*
 * Shared base for enemies. Start calls the subclass Starts hook first, then, outside the "Create"
 * scene, finds the Player and reads the current dimension from StageController. A spin hit lowers
 * hp_ by 1 or 2 depending on the hitting object's name, plays a damage effect and calls
 * CollisionPlayerSpinAdd. Defeated moves the enemy onto the "Spin" layer and then calls
 * DefeatedAdd. The DamageEffect coroutine spawns a brief effect; for damage to the player it also
 * clears canDamageToPlayer_ for 0.2 s as a no-repeat window.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// エネミー全ての基底となるクラス。
/// <br />
/// 共通の関数、プロパティを設定しておく
/// </summary>
public class BaseEnemy : MonoBehaviour
{
    /// <summary>表示する次元の名前</summary>
    protected string dimension_;

    /// <summary>エネミーのHP、ここが0になると倒される</summary>
    protected int hp_;

    /// <summary>プレイヤーのオブジェクト</summary>
    protected Transform player_;

    private GameObject damageEffect_; 
    /// <summary>プレイヤーがダメージを喰らうかどうか</summary>
    protected bool canDamageToPlayer_ = true;

    /// <summary>
    /// Empty hook that subclasses override for their own setup.
    /// </summary>
    virtual protected void Starts()
    {

    }

    void Start()
    {
        // Starts runs before the scene check, so subclass setup happens even in "Create", where
        // player_ and dimension_ stay unset.
        Starts();


        //エディタではプレイヤーオブジェクトがないからエラー防止
        if(Application.loadedLevelName == "Create")
        {
            return;
        }
        //プレイヤーの待機座標を取得
        player_ = GameObject.Find("Player").transform;

        //今の次元
        dimension_
            = GameObject.Find("StageController").GetComponent<StageController>().dimension_;

    }

    /// <summary>鍵との接触時</summary>
    public void GetTheKey(GameObject key)
    {
        // The pickup itself is handled by the Key component, which is given this enemy's object.
        key.GetComponent<Key>().GotThisKeyByEnemy(gameObject);
    }

    protected void FreezeAllOfPlayer(GameObject player)
    {
        // Assigning the combined flags replaces any earlier constraints and locks every position
        // and rotation axis.
        player.GetComponent<Rigidbody>().constraints
            = RigidbodyConstraints.FreezeRotationX
            | RigidbodyConstraints.FreezeRotationY
            | RigidbodyConstraints.FreezeRotationZ
            | RigidbodyConstraints.FreezePositionX
            | RigidbodyConstraints.FreezePositionY
            | RigidbodyConstraints.FreezePositionZ;
    }

    protected IEnumerator DamageEffect(bool isToEnemy = false)
    {
        GameObject effect = null;

        //手前のエフェクト
        if(isToEnemy)
        {
            var prefab = Resources.Load("DamageToEnemy") as GameObject;
            // The effect appears at a random point within 2 units of the enemy.
            effect
            = Instantiate(prefab, transform.position + Random.insideUnitSphere * 2, prefab.transform.rotation) as GameObject;
        }
        //奥のエフェクト
        else
        {
            var prefab = Resources.Load("DamageToPlayer") as GameObject;
            effect
            = Instantiate(prefab, transform.position + Random.insideUnitSphere * 2, prefab.transform.rotation) as GameObject;


            canDamageToPlayer_ = false;
        }


        // Parenting the effect makes it follow the enemy while it is visible.
        effect.transform.parent = gameObject.transform;

        yield return new WaitForSeconds(0.2f);

        Destroy(effect);

        


        // Only a player-damage effect gives the player back to damage, 0.2 s after it took it.
        if (!isToEnemy)
        {
            canDamageToPlayer_ = true;
        }
    }

    protected void CollisionPlayerSpin(string gameObjectName)
    {
        // NormalSpin is checked first, so a name containing both strings costs 1 HP. There is no
        // zero check here, and hp_ can go negative; for example, 1 - 2 gives -1 on a SwordSpin
        // hit.
        if (gameObjectName.Contains("NormalSpin"))
        {
            hp_--;
            StartCoroutine(DamageEffect(true));
            CollisionPlayerSpinAdd(gameObjectName);
        }
        else if (gameObjectName.Contains("SwordSpin"))
        {
            hp_-=2;
            StartCoroutine(DamageEffect(true));
            CollisionPlayerSpinAdd(gameObjectName);
        }
    }

    protected virtual void CollisionPlayerSpinAdd(string gameObjectName)
    {

    }

    /// <summary>
    /// 敵キャラが倒された時の処理。
    /// </summary>
    protected void Defeated()
    {
        //倒れた後はアイテムとして使えるように
        gameObject.layer = LayerMask.NameToLayer("Spin");

        // The layer has already changed when the subclass hook runs.
        DefeatedAdd();
    }

    virtual protected void DefeatedAdd()
    {

    }
}
