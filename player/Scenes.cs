/*
 * Register hooks a builder to each of build indices 1 and 2 and creates the persistent sound, ad,
 * Play Games and purchase objects once; the engine loop calls a builder when its scene loads. Each
 * builder adds the scene's script, records it in Script for the session to drive, and sets the
 * inspector values that script reads. Ui and Dress give every UI object the same four components
 * plus a labelled child. FillFields then covers each remaining public engine field with a blank
 * object named after that field. Hide runs last, because the objects it switches off are often
 * ones FillFields has just made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// What the scenes would hold: the persistent managers, the menu (build index 1) and the race (2), each
    /// with a blank placeholder per object field, named after the field, and small sample inspector data.
    /// </summary>
    public static class Scenes
    {
        /// <summary>The script of the scene on show: ShowCaseHandler or GameManager.</summary>
        public static MonoBehaviour Script { get; private set; }

        /// <summary>
        /// Both builders must be registered before Session.Start loads scene 1. The four managers
        /// are made here rather than in a builder, so they already exist when the first scene is
        /// built.
        /// </summary>
        public static void Register()
        {
            EngineLoop.RegisterScene(1, BuildMenu);
            EngineLoop.RegisterScene(2, BuildRace);
            var sound = new GameObject("SoundMAnager").AddComponent<SoundMAnager>();
            // Each public AudioSource field of SoundMAnager gets its own child object of that name
            // holding a fresh AudioSource, so a script that sets skidSound_Aud.volume finds a
            // source there.
            foreach (var field in typeof(SoundMAnager).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
                field.SetValue(sound, Child(sound.gameObject, field.Name).AddComponent<AudioSource>());
            new GameObject("GoogleMobileAdsDemoScript").AddComponent<GoogleMobileAdsDemoScript>();
            new GameObject("PlayGamesHandler").AddComponent<PlayGamesHandler>();
            new GameObject("Purchaser").AddComponent<CompleteProject.Purchaser>();
        }

        /// <summary>
        /// Looks up a loaded scene object by exact name and throws instead of returning null, so a
        /// mistyped tap argument shows up as an error in the report. Where two objects share a
        /// name, the first one SceneObjects yields is used.
        /// </summary>
        public static GameObject Object(string name) =>
            EngineLoop.SceneObjects().FirstOrDefault(g => g.name == name) ?? throw new ArgumentException("no scene object named " + name);

        static GameObject Child(GameObject parent, string name)
        {
            // A child of an object inside a scene is a new scene object. A child of an object
            // outside one, such as a loaded asset, is itself taken from EngineLoop.Asset.
            var child = parent.scene.IsValid() ? new GameObject(name) : EngineLoop.Asset(name);
            child.transform.SetParent(parent.transform);
            return child;
        }

        /// <summary>A UI placeholder: RectTransform, Animator, Image and Button, with a labelled child.</summary>
        static GameObject Ui(string name, GameObject parent = null, Type extra = null) =>
            Dress(parent == null ? new GameObject(name) : Child(parent, name), extra);

        /// <summary>
        /// Adds the component set Report reads (visibility, animation, image and button state) plus
        /// a child named with a /label suffix that holds the object's Text.
        /// </summary>
        static GameObject Dress(GameObject g, Type extra = null)
        {
            g.AddComponent<RectTransform>();
            g.AddComponent<Animator>();
            g.AddComponent<Image>();
            g.AddComponent<Button>();
            // The extra type is skipped when a component of that type is already present, so
            // Ui<Image> and Ui<Button> reuse the ones just added instead of making a second;
            // Ui<Text> and Ui<Camera> do add theirs. AddComponent is generic, so reflection is
            // needed to add a type known only at run time.
            if (extra != null && !g.components.Any(extra.IsInstanceOfType))
                typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(extra).Invoke(g, null);
            var label = Child(g, g.name + "/label");
            label.AddComponent<RectTransform>();
            label.AddComponent<Text>();
            label.AddComponent<Image>();
            return g;
        }

        /// <summary>
        /// Returns the requested component from the new object; for Image or Button, that is the
        /// one Dress added.
        /// </summary>
        static T Ui<T>(string name, GameObject parent = null) where T : Component => Ui(name, parent, typeof(T)).GetComponent<T>();

        /// <summary>Every engine object field still empty gets a placeholder named after it.</summary>
        static void FillFields(MonoBehaviour script)
        {
            // Only public instance fields are visited, and a field that is already set is left
            // alone, so builders must assign their own values before calling this.
            foreach (var field in script.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                if (field.GetValue(script) != null) continue;
                if (field.FieldType == typeof(GameObject)) field.SetValue(script, Ui(field.Name));
                // Engine and UI components only: the game's own scripts (MC) are set by the game itself.
                else if (typeof(Component).IsAssignableFrom(field.FieldType) && field.FieldType.Namespace?.StartsWith("UnityEngine") == true)
                    field.SetValue(script, Ui(field.Name, null, field.FieldType).components.First(field.FieldType.IsInstanceOfType));
            }
        }

        /// <summary>
        /// Each name becomes a sprite over its own 1×1 texture carrying that name.
        /// </summary>
        static Sprite[] Sprites(params string[] names) =>
            names.Select(n => { var t = new Texture2D(1, 1) { name = n }; return Sprite.Create(t, new Rect(0, 0, 1, 1), new Vector2(0, 0)); }).ToArray();

        /// <summary>
        /// The material is named after the part and gets the colour both as _BaseColor, which
        /// Report prints and BodyPartColor later overwrites, and as its main colour.
        /// </summary>
        static GameObject Painted(string name, GameObject parent, Color color)
        {
            var part = parent == null ? new GameObject(name) : Child(parent, name);
            var material = new Material(name);
            material.SetColor("_BaseColor", color);
            material.color = color;
            part.AddComponent<Renderer>().sharedMaterial = material;
            part.AddComponent<BodyPartColor>();
            return part;
        }

        /// <summary>
        /// Builds the menu for build index 1 and makes ShowCaseHandler the script that taps and
        /// Find resolve against.
        /// </summary>
        static void BuildMenu()
        {
            var menu = new GameObject("ShowCaseHandler").AddComponent<ShowCaseHandler>();
            Script = menu;
            menu.LastBikeMaxSpeed = 250;
            menu.BtnSprite = Sprites("Play", "Buy", "Start", "No", "Ok", "On", "Off");
            menu.OriginalEmoji = Sprites("Emoji0", "Emoji1", "Emoji2", "Emoji3", "Emoji4");
            menu.SelectedBtnImg = Enumerable.Range(0, 3).Select(i => Ui<Image>("SelectedBtnImg" + i)).ToArray();
            // Five emoji texts sit 10 units up on their anchors. Beside each one is a separate
            // object named only by its index, 0 to 4, spaced 100 units apart on x, so a tap
            // argument such as 3 resolves through Object to the object at x 300.
            menu.EmojiText = Enumerable.Range(0, 5).Select(i =>
            {
                var text = Ui<Text>("EmojiText" + i);
                text.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 10);
                var emoji = Ui(i.ToString());
                emoji.transform.position = new Vector3(100 * i, 0, 0);
                return text.gameObject;
            }).ToArray();
            // MoreGamesBtn is assigned to no field; click finds it by name through Object.
            Ui("MoreGamesBtn");

            var slots = Ui("IconAdsPanel");
            menu.IconAdsPanel = slots;
            // Both slots start hidden. Dress has already given the panel its label as child 0, so
            // after this loop the slots are children 1 and 2.
            for (int i = 0; i < 2; i++) Ui("IconAdsSlot" + i, slots).SetActive(false);
            // The slots are children 0 and 1: the label goes after them.
            slots.transform.GetChild(0).SetParent(slots.transform);
            menu.IconAdsPrefab = Dress(EngineLoop.Asset("IconAdsPrefab"));

            var gloves = Ui("GlovesPanel");
            menu.GlovesPanel = gloves;
            // At this point GetChild(0) is the panel's label, its only child so far, so the
            // viewport is created under that label.
            Ui("GlovesViewport", gloves.transform.GetChild(0).gameObject);

            var pickerFrame = Ui("ColorPickerFrame");
            menu.ColorPickeForBody = Ui<CUIColorPicker>("ColorPickeForBody", pickerFrame);
            // Ui adds a Dropdown here, so dropdown commands find it through this field.
            menu.Controle_DropDown = Ui("Controle_DropDown", null, typeof(Dropdown));

            // Three bikes, one colour each, with stats that grow with the index: bike 2 has
            // default max speed 160, acceleration 60, handling 60 and braking 50, and needs 2000
            // coins and level 2. Only bike 0 gets Lock 1. Each bike also gets a hidden start copy
            // with two parts painted the same colour.
            Color[] colors = { new Color(1, 0, 0), new Color(0, 0, 1), new Color(0, 1, 0) };
            menu.AllBike = new ShowCaseHandler.BikeDetails[3];
            menu.startBike = new ShowCaseHandler.StartBikeDetails[3];
            for (int i = 0; i < 3; i++)
            {
                var bike = new GameObject("Bike" + i);
                var start = new GameObject("StartBike" + i);
                start.SetActive(false);
                menu.startBike[i] = new ShowCaseHandler.StartBikeDetails
                {
                    Bike = start,
                    BodyParts = new[] { Painted("StartBike" + i + "Body", start, colors[i]), Painted("StartBike" + i + "Tank", start, colors[i]) },
                };
                menu.AllBike[i] = new ShowCaseHandler.BikeDetails
                {
                    BikeObj = bike,
                    Lock = i == 0 ? 1 : 0,
                    Require_Level = i,
                    Require_Coin = 1000 * i,
                    Bike_id = i,
                    BodyParts = new[] { Painted("Bike" + i + "Body", bike, colors[i]), Painted("Bike" + i + "Tank", bike, colors[i]) },
                    Default_BodyColor = colors[i],
                    Bike_MaxSpeed_Default = 120 + 20 * i,
                    Bike_Accelaration_Default = 40 + 10 * i,
                    Bike_Handling_Default = 50 + 5 * i,
                    Bike_Braking_Default = 40 + 5 * i,
                    Bike_MaxSpeed_upgrade_Max_count = 3,
                    Bike_Accelaration_upgrade_Max_count = 3,
                    Bike_Handling_upgrade_Max_count = 3,
                    Bike_Braking_upgrade_Max_count = 3,
                    MaxSpeed_UpgradeValue = new[] { 5, 8, 10 },
                    Accelaration_UpgradeValue = new[] { 5, 5, 10 },
                    Handling_UpgradeValue = new[] { 5, 5, 10 },
                    Braking_UpgradeValue = new[] { 5, 5, 10 },
                    MaxSpeed_UpgradeValue_Coin = new[] { 100, 250, 500 },
                    Accelaration_UpgradeValue_Coin = new[] { 100, 250, 500 },
                    Handling_UpgradeValue_Coin = new[] { 100, 250, 500 },
                    Braking_UpgradeValue_Coin = new[] { 100, 250, 500 },
                    MaxSpeed_Require_Level = new[] { 1, 2, 3 },
                    Accelaration_Require_Level = new[] { 1, 2, 3 },
                    Handling_Require_Level = new[] { 1, 2, 3 },
                    Braking_Require_Level = new[] { 1, 2, 3 },
                    Camera_Height = 2,
                    Camera_Offset = new Vector3(0, 0, 1),
                    Camera_Distance = 6,
                    Camera_x_angle = 10,
                    ComboMultiplier = i,
                };
            }

            // The gloves cost 0, 500 and 1000 coins; only the first has LockOrUnLock 1.
            menu.AllGloves = Enumerable.Range(0, 3).Select(i => new ShowCaseHandler.Gloves
            {
                Lock = Ui("Gloves" + i + "Lock"),
                LockOrUnLock = i == 0 ? 1 : 0,
                gloves = new Texture2D(1, 1) { name = "Gloves" + i },
                RequireCoin = 500 * i,
                OutLine = Ui("Gloves" + i + "OutLine"),
                BuyBtn = Ui("Gloves" + i + "BuyBtn"),
                CoinText = Ui<Text>("Gloves" + i + "CoinText"),
                BuyText = Ui<Text>("Gloves" + i + "BuyText"),
            }).ToArray();
            menu.AllWay = Enumerable.Range(0, 4).Select(i => new ShowCaseHandler.WaySelectionDetails { OutLine = Ui("Way" + i + "OutLine") }).ToArray();
            // Cities 0 and 1 get Lock 1, no coin cost and level 1. City 2 needs 2000 coins and
            // level 1, and city 3 needs 4000 and level 3, from 2000 × (i − 1) and 2i − 3.
            menu.AllCity = Enumerable.Range(0, 4).Select(i => new ShowCaseHandler.CitSelectionDetails
            {
                OutLine = Ui("City" + i + "OutLine"),
                LockObj = Ui("City" + i + "Lock"),
                RequireLevelObj = Ui("City" + i + "RequireLevel"),
                Lock = i < 2 ? 1 : 0,
                RequireCoin = i < 2 ? 0 : 2000 * (i - 1),
                RequireLevel = i < 2 ? 1 : 2 * i - 3,
            }).ToArray();
            // FillFields comes after every explicit assignment, and Hide comes after FillFields,
            // because fields such as Gift_Icon and adImage are set only by FillFields.
            FillFields(menu);
            Hide(menu.Gift_Icon, menu.adImage.gameObject, menu.HUD_panel, menu.LoadingScreen, menu.IConad_1, menu.IConad_2);
        }

        /// <summary>Popups that a scene holds switched off until the script shows them.</summary>
        static void Hide(params GameObject[] objects)
        {
            foreach (var g in objects) g.SetActive(false);
        }

        /// <summary>
        /// Builds the race for build index 2 and makes GameManager the scene script.
        /// </summary>
        static void BuildRace()
        {
            var race = new GameObject("GameManager").AddComponent<GameManager>();
            Script = race;
            race.OnOffSprite = Sprites("On", "Off");
            race.Controle_DropDown = Ui("Controle_DropDown", null, typeof(Dropdown));
            // camera1 is a dressed UI object that also carries a Camera and both camera scripts.
            var camera = Ui<Camera>("camera1");
            camera.gameObject.AddComponent<CameraHandler>();
            camera.gameObject.AddComponent<RVP.CameraControl>();
            race.camera1 = camera;
            race.skybox = new GameObject("Skybox").AddComponent<Skybox>();
            RenderSettings.skybox = new Material("Skybox");

            // Three player cars come from assets. Each is a MoveCar with a body, wheels, a gloves
            // renderer, a hidden boost effect and a disabled inner camera tagged SecondCamera. The
            // body is painted white until MoveCar.Start sends it the chosen colour.
            for (int i = 0; i < 3; i++)
            {
                var car = EngineLoop.Asset("Car" + i);
                var move = car.AddComponent<MoveCar>();
                move.rb = car.AddComponent<Rigidbody>();
                move.car = Child(car, "Body");
                move.BodyParts = new[] { Painted("BodyPaint", move.car, new Color(1, 1, 1)) };
                move.wheels = Child(car, "Wheels");
                move.Gloves = Child(car, "Gloves").AddComponent<Renderer>();
                move.Gloves.sharedMaterial = new Material("Gloves");
                move.BoostParticle = Child(car, "BoostParticle");
                move.BoostParticle.SetActive(false);
                var inside = Child(car, "CarCamera");
                inside.tag = "SecondCamera";
                inside.AddComponent<Camera>().enabled = false;
                race.Car.Add(car);
            }
            // Six traffic cars are tagged TrafficCar, each carrying a TrafficCarHandle.
            for (int i = 0; i < 6; i++)
            {
                var traffic = EngineLoop.Asset("Traffic" + i);
                traffic.tag = "TrafficCar";
                traffic.AddComponent<TrafficCarHandle>();
                race.Cars.Add(traffic);
            }
            race.AllCarSpped.AddRange(new float[] { 40, 50, 60, 70, 45, 55, 65, 75 });
            // Four lane centres, 3 units apart. MoveCar clamps steering between the smallest and
            // largest of them, −4.5 and 4.5, and places recycled traffic on one chosen at random.
            race.Trafiic_X_Pos.AddRange(new[] { -4.5f, -1.5f, 1.5f, 4.5f });
            // Each environment gets three pieces tagged City at z 0, 200 and 400; that spacing
            // equals MoveCar's default CityLength, the step its scenery recycling uses.
            foreach (var (list, name) in new[] { (race.Highway_prefabs, "Highway"), (race.City_prefabs, "City"), (race.Beach_prefabs, "Beach"), (race.snow_prefabs, "Snow") })
            {
                for (int i = 0; i < 3; i++)
                {
                    var piece = EngineLoop.Asset(name + i);
                    piece.tag = "City";
                    piece.transform.position = new Vector3(0, 0, 200 * i);
                    list.Add(piece);
                }
            }
            // The pickups and the combo text come from assets, not from the scene.
            race.BoostPrefab = EngineLoop.Asset("BoostPickup");
            race.TimeIncreseObj = EngineLoop.Asset("TimePickup");
            race.ComboTextPrefab = EngineLoop.Asset("ComboText");
            FillFields(race);
            Hide(race.LoadingScreen, race.BrokenGlass);
        }
    }
}
