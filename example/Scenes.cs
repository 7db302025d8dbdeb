// The game's two scenes, "Garage" and "Game", built in code as their scene files would hold them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Component types that Wire puts on the object it makes for a field of that type.
    /// </summary>
    static readonly Type[] UI = { typeof(Text), typeof(Image), typeof(CanvasGroup), typeof(RectTransform) };

    /// <summary>
    /// Each name maps to a build method, which the engine runs when LoadScene asks for that scene.
    /// </summary>
    public static void Register()
    {
        EngineHost.Register("Garage", Garage);
        EngineHost.Register("Game", Game);
    }

    static void Garage()
    {
        var settings = new GameObject("GameSettingsInstance", typeof(AudioSource)).AddComponent<GameSettingsInstance>();
        // Car i gets stats that grow with i: car 1 costs 1500, with Power 200, Weight 1300,
        // MaxSpeed 180, MaxDriveForce 2500, AntiRoll 0.4, TireFriction 1.25 and MaxBrakeForce
        // 3500. Car 0 is free.
        int[] prices = { 0, 1500, 4000 };
        for (int i = 0; i < 3; i++)
            settings.Cars.Add(new GameSettingsInstance.Car_Features
            {
                id = i, Price = prices[i], Power = 150 + 50 * i, Weight = 1200 + 100 * i, MaxSpeed = 160 + 20 * i,
                MaxDriveForce = 2000 + 500 * i, AntiRoll = 0.3f + 0.1f * i, TireFriction = 1 + 0.25f * i, MaxBrakeForce = 3000 + 500 * i,
            });
        new GameObject("ADSManager", typeof(ADSManager));

        // Wire must come first: GarageModel and the dialog objects that Nest looks up below exist
        // only as objects Wire made for the menu's fields. GameObject.Find would return null
        // without them.
        var menu = Wire(new GameObject("MainMenuManager").AddComponent<MainMenuManager>());
        // The field is reached with NonPublic flags only, and the list the menu already holds is
        // filled in place.
        var carModels = (List<Transform>)typeof(MainMenuManager).GetField("CarModels", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(menu);
        for (int i = 0; i < 3; i++)
        {
            // Each model, CarModel0 to CarModel2, sits under GarageModel and gets Body and
            // Taxi_Logo renderers plus FR and FL children.
            Transform model = Child(GameObject.Find("GarageModel").transform, "CarModel" + i).transform;
            foreach (string part in new[] { "Body", "Taxi_Logo" })
                Child(model, part, typeof(MeshRenderer));
            Child(model, "FR");
            Child(model, "FL");
            carModels.Add(model);
        }
        // Moves the Wire-made root objects whose names start with the prefix, such as
        // Settings_..., under their dialog.
        Nest("Diaglog_Settings", "Settings_");
        Nest("Diaglog_Stats", "Stats_");
        Nest("GarageArea_CG", "Features_", "Purchase", "ColorPalet");

        var particles = new GameObject("Particles").AddComponent<ParticleMover>();
        particles.Speed = 100;
        // Particle i sits at local (100·i, 200·i − 200, 0): (0, −200, 0), (100, 0, 0), (200, 200,
        // 0).
        for (int i = 0; i < 3; i++)
            Child(particles.transform, "Particle" + i).transform.localPosition = new Vector3(100 * i, 200 * i - 200, 0);
    }

    static void Game()
    {
        var buttons = new GameObject("MobileButtons").AddComponent<MobileButtons>();
        // The camera is tagged MainCamera and carries the follow script CarCamera.
        var camera = new GameObject("MainCamera", typeof(Camera), typeof(CarCamera)) { tag = "MainCamera" };
        buttons.MainCamera = camera;
        // Fields set here are not null, so Wire below leaves them as they are.
        buttons.handbrakeButton = new GameObject("handbrakeButton", typeof(RectTransform));
        buttons.leftButton = new GameObject("leftButton", typeof(RectTransform));
        buttons.LoadingBar = new GameObject("LoadingBar", typeof(RectTransform));
        // The loading bar is 400 by 40.
        buttons.LoadingBar.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 40);
        // GetField without flags finds only public fields, so these four must be public. Each gets
        // a Text.
        foreach (string name in new[] { "TaximeterKM", "TaximeterMoney", "AddSecondText", "AddCashText" })
            typeof(MobileButtons).GetField(name).SetValue(buttons, new GameObject(name, typeof(Text)));
        Wire(buttons);

        // Three cars, Taxi0 to Taxi2.
        var vehicles = Enumerable.Range(0, 3).Select(i => Vehicle("Taxi" + i)).ToArray();

        var pedestrians = new GameObject("PedestrianSystem").AddComponent<PedestrianSystem>();
        for (int i = 0; i < 8; i++)
        {
            // Eight spawn points on a circle of radius 120, one every 45 degrees: i = 0 gives (0,
            // 0, 120), and i = 2 gives about (120, 0, 0).
            double angle = i * Math.PI / 4;
            pedestrians.Poss.Add(Child(pedestrians.transform, "Pos" + i, new Vector3((float)Math.Sin(angle) * 120, 0, (float)Math.Cos(angle) * 120)).transform);
        }
        // Prefab takes these templates out of the scene, so only copies made from them take part
        // in frames.
        pedestrians.PedestrianModels.Add(EngineHost.Prefab(new GameObject("Pedestrian", typeof(Animator))));
        pedestrians.PedestrianPlacePrefab = EngineHost.Prefab(new GameObject("PedestrianPlace"));

        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.Vehicles = vehicles;
        manager.PS = pedestrians;
        manager.MB = buttons;
        // Taxi0 is the player's car.
        manager.PlayerCar = vehicles[0];
        manager.D_R_Object = new GameObject("D_R_Object");
        // Pos_D lies at the origin and Pos_R 100 above it. The Knob starts on Pos_D.
        Child(manager.D_R_Object.transform, "Pos_D", Vector3.zero, typeof(RectTransform));
        Child(manager.D_R_Object.transform, "Pos_R", new Vector3(0, 100, 0), typeof(RectTransform));
        Child(manager.D_R_Object.transform, "Knob", Vector3.zero, typeof(RectTransform));
        Wire(manager);
        Nest("Controls", "Control_");
        Nest("PausePanel", "Pause_");
        Nest("GameOver", "GameOver_");
        Nest("Taximeter", "TaximeterKM", "TaximeterMoney");
        Nest("Loading", "LoadingBar");
        // Each of these was filled by Wire or above, so none is null when it is hidden.
        foreach (GameObject g in new[] { buttons.Loading, buttons.Taximeter, buttons.MissionCompleted, buttons.GameOver, buttons.AddSecondText,
            buttons.AddCashText, manager.Beep1, manager.Beep2, manager.Beep3, manager.GO })
            g.SetActive(false);

        // If an ADSManager was kept from Garage, this second one destroys itself in its Awake.
        new GameObject("ADSManager", typeof(ADSManager));
        // Two 10 × 4 × 10 trigger boxes at z = 30 and z = −30. A car whose position falls inside
        // one enters it on the next frame.
        Trigger("PetrolArea", new Vector3(0, 0, 30)).AddComponent<PetrolArea>();
        Trigger("PlaceOfPedestrian", new Vector3(0, 0, -30)).AddComponent<PlaceOfPedestrian>();
        var point = new GameObject("Point").AddComponent<Point>();
        point.Target = vehicles[0].transform;
        point.height = 3;
        point.isReady = true;
        new GameObject("NavMesh_UI", typeof(NavMesh_UI));

        // Three one-triangle pieces at local x = 0, 2 and 4 under an object at (60, 0, 60). Only
        // the third also has a BoxCollider.
        var combine = new GameObject("MeshCombine", typeof(MeshCombine));
        combine.transform.position = new Vector3(60, 0, 60);
        for (int i = 0; i < 3; i++)
        {
            var piece = Child(combine.transform, "Piece" + i, new Vector3(2 * i, 0, 0), typeof(MeshFilter), typeof(MeshRenderer));
            piece.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, new Vector3(1, 0, 0), new Vector3(0, 1, 0) }, triangles = new[] { 0, 1, 2 } };
            if (i == 2)
                piece.AddComponent<BoxCollider>();
        }
    }

    static GameObject Vehicle(string name)
    {
        // Every car is tagged Player. Its BoxCollider is what lets the engine's trigger check
        // count the car as entering a trigger.
        var car = new GameObject(name, typeof(Rigidbody), typeof(BoxCollider)) { tag = "Player" };
        // The car's VehicleController gets the Arrow that sits on its Arrow child.
        car.AddComponent<EVP.VehicleController>().ArrowScript = Child(car.transform, "Arrow", typeof(Arrow)).GetComponent<Arrow>();
        Child(car.transform, "Projector");
        // The first light creates the Lights parent, and the other three reuse it. All four flares
        // start disabled.
        foreach (string light in new[] { "RL_HandBrake", "RR_HandBrake", "RL_Brake", "RR_Brake" })
            Child(car.transform, "Lights/" + light, typeof(LensFlare)).GetComponent<LensFlare>().enabled = false;
        Child(car.transform, "Mesh/Body", typeof(MeshRenderer));
        Child(car.transform, "Taxi_Logo", typeof(MeshRenderer));
        // The new car still stands at the world origin, so each camera point looks at the car.
        Child(car.transform, "CamPos/Top", new Vector3(0, 12, 0)).transform.LookAt(Vector3.zero);
        Child(car.transform, "CamPos/Left", new Vector3(-6, 1.5f, 0)).transform.LookAt(Vector3.zero);
        Child(car.transform, "CamPos/Front", new Vector3(0, 1.5f, 6)).transform.LookAt(Vector3.zero);
        return car;
    }

    /// <summary>
    /// Builds a 10 × 4 × 10 trigger box at the given position.
    /// </summary>
    static GameObject Trigger(string name, Vector3 position)
    {
        var g = new GameObject(name);
        g.transform.position = position;
        var box = g.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(10, 4, 10);
        return g;
    }

    static GameObject Child(Transform parent, string path, params Type[] components) => Child(parent, path, Vector3.zero, components);

    /// <summary>Makes the last object of a path such as "Lights/RL_Brake", with the ones before it where missing.</summary>
    static GameObject Child(Transform parent, string path, Vector3 localPosition, params Type[] components)
    {
        // For "Lights/RL_Brake", an existing Lights child is reused and only a missing one is
        // created. The last name is always a new object, even if a sibling has that name.
        string[] names = path.Split('/');
        foreach (string name in names.Take(names.Length - 1))
            parent = parent.FindChild(name) ?? Child(parent, name).transform;
        var g = new GameObject(names.Last(), components);
        g.transform.SetParent(parent);
        g.transform.localPosition = localPosition;
        // The new object's pose is set relative to its parent: the given local position and no
        // rotation.
        g.transform.localRotation = Quaternion.identity;
        return g;
    }

    /// <summary>Puts the root objects whose names start with one of the prefixes under the named object.</summary>
    static void Nest(string parent, params string[] prefixes)
    {
        Transform p = GameObject.Find(parent).transform;
        // Only root objects are moved. The list is taken before any reparenting.
        foreach (GameObject g in EngineHost.Objects.Where(g => g.transform.parent == null && prefixes.Any(g.name.StartsWith)).ToList())
            g.transform.SetParent(p);
    }

    /// <summary>
    /// Wires each unset inspector field to a new object named like the field, carrying the component
    /// that the field's type needs (Text, Image, CanvasGroup, RectTransform, or a plain GameObject or Transform).
    /// </summary>
    static T Wire<T>(T component) where T : Component
    {
        // A field is filled only if it is public or [SerializeField], not [HideInInspector], still
        // null, and of type GameObject, Transform or a UI type.
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(HideInInspector)) && f.GetValue(component) == null
                && (f.FieldType == typeof(GameObject) || f.FieldType == typeof(Transform) || UI.Contains(f.FieldType)))
            {
                var g = new GameObject(f.Name, UI.Contains(f.FieldType) ? new[] { f.FieldType } : Type.EmptyTypes);
                // A GameObject field gets the object itself. Any other field gets its last
                // component, which is the one added for a UI type or the Transform for a Transform
                // field.
                f.SetValue(component, f.FieldType == typeof(GameObject) ? g : g.GetComponents<Component>().Last());
            }
        return component;
    }
}
