// Stand-in for Unity's rendering types: nothing is drawn, they only hold what the scripts set.
// Camera.ScreenPointToRay uses a 1280x720 screen and a 60 degree vertical field of view.
// A plain replacement for the example host, not Unity's code.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material[] materials_ = new Material[0];

        public Material material
        {
            // Returns the stored material as it is, while Unity's getter first gives the renderer
            // its own copy.
            get { return materials_.Length > 0 ? materials_[0] : null; }
            set
            {
                if (materials_.Length == 0)
                {
                    materials_ = new Material[1];
                }
                materials_[0] = value;
            }
        }

        public Material[] materials
        {
            get { return (Material[])materials_.Clone(); }
            set { materials_ = (Material[])value.Clone(); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public int[] triangles = new int[0];

        /// <summary>
        /// Both recalculations do nothing in this stub, unlike Unity, which recomputes bounds and
        /// normals from the vertices.
        /// </summary>
        public void RecalculateBounds()
        {
        }

        public void RecalculateNormals()
        {
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored here, while Unity makes a texture of that size.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public class Camera : Behaviour
    {
        public const float ScreenWidth = 1280f;
        public const float ScreenHeight = 720f;
        public float fieldOfView = 60f;

        /// <summary>The first active camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.SceneObjects())
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera camera = go.GetComponent<Camera>();
                        if (camera != null && camera.enabled)
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float half = ScreenHeight / 2f;
            Vector3 local = new Vector3((position.x - ScreenWidth / 2f) / half * tan, (position.y - half) / half * tan, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }
}
