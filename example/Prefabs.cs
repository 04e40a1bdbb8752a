using UnityEngine;

namespace Example
{
    /// <summary>
    /// Blank placeholders for the game's prefabs: objects outside the scene, kept across loads, each
    /// with only the components, colliders, tags, layer and named children its scripts use.
    /// </summary>
    public static class Prefabs
    {
        /// <summary>StageController's and CreateManager's prefabs_, in their index order.</summary>
        public static GameObject[] Parts;

        public static GameObject Camera2D;
        public static GameObject Camera3D;

        public static readonly string[] PartNames =
        {
            "cube", "orcle", "player", "door", "slope", "lift", "oiseau", "wizad", "big_orcle", "key",
            "heart", "crag", "crag_dummy", "spin_sword", "dasher", "sandstorm", "guardian", "torch", "ball", "cloud"
        };

        /// <summary>BaseBlock's ten materials, in ChangeMaterial's order.</summary>
        public static readonly string[] BlockMaterials =
        {
            "grass", "blue", "red", "yellow", "rocks", "rocks_carpet", "dry", "blue_squares", "cloud", "orcle"
        };

        public static void Make()
        {
            Engine.RegisterResource("DamageToEnemy", Prefab("DamageToEnemy"));
            Engine.RegisterResource("DamageToPlayer", Prefab("DamageToPlayer"));
            Camera2D = CameraPrefab("2dMain Camera", new Vector3(0, 1, -10));
            Camera3D = CameraPrefab("3d2Main Camera", new Vector3(0, 3, -10));
            Parts = new GameObject[PartNames.Length];
            for (int i = 0; i < PartNames.Length; i++)
            {
                GameObject part = Build.Object(PartNames[i]);
                Engine.MakePrefab(part);
                Part(part);
                Parts[i] = part;
            }
        }

        private static GameObject CameraPrefab(string name, Vector3 position)
        {
            GameObject camera = Engine.MakePrefab(Build.Camera(name, position));
            Build.Add<CameraController>(camera, "isCameraOrigin_", false);
            return camera;
        }

        private static GameObject Prefab(string name, params System.Type[] components)
        {
            return Engine.MakePrefab(Build.Object(name, null, components));
        }

        private static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool isTrigger = false)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = center;
            box.size = size;
            box.isTrigger = isTrigger;
            return box;
        }

        private static void Renderer(GameObject go, params string[] materials)
        {
            go.AddComponent<MeshRenderer>().materials = Build.Materials(materials);
        }

        private static Rigidbody Body(GameObject go, bool useGravity = true)
        {
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.useGravity = useGravity;
            body.constraints = RigidbodyConstraints.FreezeRotation;
            return body;
        }

        /// <summary>A walking or flying enemy about 1x1x1 with its feet at its position.</summary>
        private static void Enemy(GameObject go, bool useGravity = true)
        {
            go.tag = "Ground";
            Box(go, new Vector3(0, 0.5f, 0), Vector3.one);
            Body(go, useGravity);
            go.AddComponent<Animator>();
            Renderer(go, go.name);
        }

        private static void Part(GameObject go)
        {
            switch (go.name)
            {
                case "cube":
                case "slope":
                    go.tag = "Ground";
                    Box(go, Vector3.zero, Vector3.one);
                    Renderer(go, "block");
                    Build.Add<Cube>(go, "materials_", Build.Materials(BlockMaterials));
                    break;
                case "orcle":
                    Enemy(go);
                    Build.Add<Orcle>(go, "moveSpeed_", 0.03f);
                    break;
                case "player":
                    Player(go);
                    break;
                case "door":
                    Box(go, Vector3.zero, new Vector3(1, 2, 1), true);
                    Renderer(go, "door");
                    Build.Add<Door>(go);
                    break;
                case "lift":
                    go.tag = "Ground";
                    go.transform.localScale = new Vector3(1, 0.2f, 1);
                    Box(go, Vector3.zero, Vector3.one);
                    Renderer(go, "lift");
                    Build.Add<Lift>(go, "liftDestinationTransparencyInCreate_", Prefab("liftDestinationTransparency", typeof(MeshRenderer)));
                    break;
                case "oiseau":
                    Enemy(go, false);
                    Build.Add<Oiseau>(go);
                    break;
                case "wizad":
                    Enemy(go);
                    GameObject fireBall = Prefab("FireBall");
                    SphereCollider fire = fireBall.AddComponent<SphereCollider>();
                    fire.radius = 0.3f;
                    fire.isTrigger = true;
                    Build.Add<MagicBall>(fireBall);
                    Build.Add<Wizad>(go, "preFirePrefab_", Prefab("PreFire"), "fireBallPrefab_", fireBall);
                    break;
                case "big_orcle":
                    Enemy(go);
                    go.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
                    go.GetComponent<BoxCollider>().size = new Vector3(2, 2, 2);
                    // Holds it up while BigOrcle turns its BoxCollider off for the "Start" state.
                    Build.Add<SphereCollider>(go, "center", new Vector3(0, 0.5f, 0));
                    Build.Add<BigOrcle>(go);
                    break;
                case "key":
                    Box(go, Vector3.zero, Vector3.one * 0.5f, true);
                    Body(go, false);
                    Renderer(go, "key");
                    Build.Add<Key>(go, "doorProtectPrefab_", Prefab("DoorProtect"));
                    break;
                case "heart":
                    Box(go, Vector3.zero, Vector3.one * 0.5f);
                    Renderer(go, "heart_normal", "heart_max");
                    Build.Add<Heart>(go);
                    break;
                case "crag":
                    Enemy(go);
                    Build.Object("eye_L", new Vector3(-0.2f, 0.7f, 0.5f), go.transform);
                    Build.Object("eye_R", new Vector3(0.2f, 0.7f, 0.5f), go.transform);
                    Build.Add<Crag>(go);
                    break;
                case "crag_dummy":
                case "dasher":
                    Enemy(go);
                    break;
                case "spin_sword":
                    Box(go, Vector3.zero, new Vector3(0.3f, 1, 0.3f));
                    Build.Object("平面", Vector3.zero, go.transform);
                    Build.Add<SpinItem>(go, "weaponNumber_", 1);
                    break;
                case "sandstorm":
                    for (int i = 1; i <= 3; i++)
                    {
                        GameObject sphere = Build.Object("Sphere" + i, Vector3.zero, go.transform, typeof(MeshFilter), typeof(MeshRenderer));
                        sphere.transform.localScale = Vector3.one * (4 + 2 * i);
                        sphere.GetComponent<MeshFilter>().mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
                    }
                    Build.Add<Sandstorm>(go);
                    break;
                case "guardian":
                    Guardian(go);
                    break;
                case "torch":
                    Renderer(go, "torch");
                    break;
                case "ball":
                    go.AddComponent<SphereCollider>();
                    Body(go);
                    Renderer(go, "ball");
                    break;
                case "cloud":
                    go.tag = "Ground";
                    Box(go, Vector3.zero, new Vector3(3, 0.5f, 3));
                    Renderer(go, "cloud");
                    GameObject below = Build.Object("CloudTrigger", Vector3.zero, go.transform);
                    Box(below, new Vector3(0, -0.65f, 0), new Vector3(3, 0.8f, 3), true);
                    Build.Add<Cloud>(below);
                    break;
            }
        }

        private static void Player(GameObject go)
        {
            go.tag = "Player";
            Box(go, new Vector3(0, 1, 0), new Vector3(0.8f, 2, 0.8f));
            Body(go);
            go.AddComponent<Animator>();
            GameObject[] spins = new GameObject[2];
            string[] spinNames = { "NormalSpin", "SwordSpin" };
            for (int i = 0; i < spins.Length; i++)
            {
                spins[i] = Prefab(spinNames[i]);
                Box(spins[i], Vector3.zero, new Vector3(2.5f, 0.5f, 2.5f));
                Build.Add<BaseSpin>(spins[i]);
            }
            Build.Add<PlayerController>(go,
                "moveSpeed_", 0.07f,
                "rotateSpeed_", 1f,
                "ragdolls_", new[] { Prefab("PlayerRagdoll") },
                "shadow_", Prefab("Shadow"),
                "spinPrefabs_", spins,
                "clothAndHairs_", Build.Materials("cloth", "hair"));
        }

        /// <summary>The boss with the named children Guardian.cs looks up, its sword and its beam.</summary>
        private static void Guardian(GameObject go)
        {
            Box(go, new Vector3(0.000174f, 1.153566f, -1.154022f), new Vector3(2.166595f, 5.767904f, 2.433769f));
            Body(go);
            go.AddComponent<Animator>();
            Transform bone = Build.Object("アーマチュア", Vector3.zero, go.transform).transform;
            bone = Build.Object("Bone", Vector3.zero, bone).transform;
            bone = Build.Object("Bone.001", new Vector3(0, 2, 0), bone).transform;
            Transform arm = bone;
            foreach (string name in new[] { "Bone.002", "Bone.004", "Bone.006" })
            {
                arm = Build.Object(name, new Vector3(0, -0.8f, 0.8f), arm).transform;
            }
            Build.Object("Hit", Vector3.zero, arm).SetActive(false);
            Transform head = bone;
            foreach (string name in new[] { "Bone.008", "Bone.009", "Bone.010", "Bone.011", "Bone.012", "Bone.013", "Bone.013_end" })
            {
                head = Build.Object(name, new Vector3(0, 0.3f, 0), head).transform;
            }
            Build.Object("PreBeam", Vector3.zero, head).SetActive(false);
            GameObject sword = Build.Object("円柱", new Vector3(1, 1, 0), go.transform);
            Box(sword, Vector3.zero, new Vector3(0.3f, 2, 0.3f)).enabled = false;
            Build.Add<Guardian>(sword, "isSword_", true);
            GameObject beam = Prefab("Beam");
            SphereCollider beamCollider = beam.AddComponent<SphereCollider>();
            beamCollider.radius = 0.5f;
            beamCollider.isTrigger = true;
            Build.Add<MagicBall>(beam, "speed_", 2f);
            Build.Add<Guardian>(go, "isSword_", false, "beam_", beam);
        }
    }
}
