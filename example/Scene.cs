/*
 * Builds the game's whole scene under a root object "Scene". The root stays inactive while
 * everything is created and wired, and activating it at the end brings the components to life with
 * their references already set. Small helpers make objects, labels, blank images and buttons,
 * while Quest, Trip, Zver and QuestSlot make quest data and the objects to find. Build wires the
 * menu canvas, then the level game with its tutorial, then the army screen with its find quests
 * and travel quest. FillPlaceholders then fills each public Unity reference field still empty, and
 * the Comix prefab is registered before the root is activated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene as its scene file would: objects, components and inspector values. A reference
/// field left empty gets a blank placeholder named after the field (missing art).
/// </summary>
public static class Scene
{
    /// <summary>
    /// Creates the object, parents it and places it at height y with x at 0, then applies the
    /// active flag. A child made inactive stays hidden even after the root is activated.
    /// </summary>
    static GameObject Go(string name, Transform parent, bool active = true, float y = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = new Vector3(0, y);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A new object carrying one component of type T.
    /// </summary>
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Text defaults to empty, which Show skips.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        var t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>A blank image named after the object: missing art.</summary>
    static GameObject Blank(GameObject go)
    {
        // The sprite carries the object's name, so an active blank prints as [name] in show.
        go.AddComponent<Image>().sprite = new Sprite(go.name, new Vector2(100, 100));
        return go;
    }

    /// <summary>
    /// The Button added here is what the click command needs; the listener runs on each accepted
    /// click.
    /// </summary>
    static Button Clickable(GameObject go, System.Action onClick)
    {
        var b = go.AddComponent<Button>();
        b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>
    /// A find quest. quantity is how many objects must be clicked, buttons is copied into
    /// numberOfButtonsNeeded by GetQuest, and level is the first level at which QuestItem.Init
    /// makes the quest available.
    /// </summary>
    static QuestObject Quest(string title, string text, int quantity, int experience, int buttons, int level)
    {
        var q = ScriptableObject.CreateInstance<QuestObject>();
        q.name = title;
        q.Type = QuestManager.QuestType.find;
        q.Title = title;
        q.Decription = text;
        q.Quantity = quantity;
        q.Experience = experience;
        q.numberOfButtons = buttons;
        q.SinceWhatLevelIsAvailable = level;
        return q;
    }

    /// <summary>
    /// A travel quest with its duration in hours, the warriors it takes away, its experience and a
    /// 120 by 80 image.
    /// </summary>
    static QuestObjectTravel Trip(string title, string text, float hours, int warriors, int experience)
    {
        var q = ScriptableObject.CreateInstance<QuestObjectTravel>();
        q.name = title;
        q.Type = QuestManager.QuestType.travel;
        q.Title = title;
        q.Decription = text;
        q.TimeInHoursToTravel = hours;
        q.NumberOfWarriorsToLeave = warriors;
        q.Experience = experience;
        q.image = new Sprite(title, new Vector2(120, 80));
        return q;
    }

    /// <summary>
    /// The creature sits inside a home object at height y, with two spawn points on the field 40
    /// above and 40 below; y 100, for example, gives spawns at 140 and 60.
    /// </summary>
    static ZverObject Zver(string name, Transform parent, float y)
    {
        var home = Go(name + "Home", parent, true, y);
        var zver = Add<ZverObject>(name, home.transform);
        zver.container = home.transform;
        zver.spawnPoints = new[] { Go(name + "Spawn0", parent, true, y + 40).transform, Go(name + "Spawn1", parent, true, y - 40).transform };
        zver.gameObject.AddComponent<Image>().sprite = new Sprite(name, new Vector2(64, 64));
        // QuestItem.Awake later adds its own listener to this same Button, so one click calls
        // SetClicked first and then counts the find.
        zver.button = Clickable(zver.gameObject, zver.SetClicked);
        return zver;
    }

    /// <summary>
    /// The creatures become the slot's find objects in the order given. StartQuest marks the first
    /// Quantity of them as used; with three cats and "Lost cats" needing 2, cat1 and cat2 are used
    /// and cat3 is not.
    /// </summary>
    static QuestItem QuestSlot(string name, Transform parent, QuestObject[] qs, params ZverObject[] zvers)
    {
        var item = Add<QuestItem>(name, parent);
        item.icon = new Sprite(name + "Icon", new Vector2(90, 60));
        item.qs = qs;
        item.buttons = new List<ButtonInArmy>();
        item.ObjectFindObjects = zvers.Cast<ObjectFindObject>().ToList();
        return item;
    }

    /// <summary>
    /// Builds the scene and brings it to life (Awake, OnEnable), in the scene file's order.
    /// </summary>
    public static GameObject Build()
    {
        var root = new GameObject("Scene");
        // Kept inactive so that Awake and OnEnable wait until the end of Build, when every field
        // is wired.
        root.SetActive(false);
        var r = root.transform;

        Add<Constants>("Constants", r);
        Add<AdManager>("AdManager", r);
        var purchaser = Add<Purchaser>("Purchaser", r);
        // The array index is the shop item number that BuyShopItem takes.
        purchaser.shopItems = new[]
        {
            new Purchaser.ShopItem { productId = "coins_100", money = 100 },
            new Purchaser.ShopItem { productId = "coins_500", money = 500 },
            new Purchaser.ShopItem { productId = "big_offer", money = 1500 }
        };
        // Item 2 is "big_offer", worth 1500 money.
        Add<Offers>("Offers", r).bigOfferShopItem = 2;

        // The menu canvas.
        var canvas = Go("Canvas", r).transform;
        var ui = Add<UIController>("UIController", canvas);
        var textTutorial = Label("textTutorial", canvas);
        var stats = Add<ArmyStats>("ArmyStats", canvas);
        // Only Warrior and Archer get a label, each starting at "x 0".
        stats.texts = new[]
        {
            new ArmyStats.TextType { text = Label("warriorsLabel", stats.transform, "x 0"), type = EnumTypeOfObject.Warrior },
            new ArmyStats.TextType { text = Label("archersLabel", stats.transform, "x 0"), type = EnumTypeOfObject.Archer }
        };
        var layers = Add<SetAsLastSubling>("Layers", canvas);
        layers.container1 = Label("container1", layers.transform, "panel 1").transform;
        layers.container2 = Label("container2", layers.transform, "panel 2").transform;
        var reward = Add<DailyReward>("DailyReward", canvas);
        // Hidden until ShowRewardForTutorial activates it.
        reward.rewardPanel = Go("rewardPanel", reward.transform, false);
        reward.rewardText = Label("rewardText", reward.rewardPanel.transform);

        // The level game and its tutorial.
        var level = Go("Level", r);
        // The model and controller live on the same object as the app.
        var app = level.AddComponent<ZedoApp>();
        app.model = level.AddComponent<ModelZedo>();
        app.controller = level.AddComponent<ControllerZedo>();
        // The level has two circles.
        app.controller._numberOfCirclesInLevel = 2;
        var items = Go("levelItems", level.transform);
        app.model.currentLevelItemsObject = items;
        app.model.currentCircle = Go("circle1", items.transform);
        Go("Bubble", items.transform);
        var tutorial = Add<TutorialNorm>("Tutorial", level.transform);
        tutorial.uiController = ui;
        tutorial.controllerZedo = app.controller;
        tutorial.rewardController = reward;
        tutorial.textTutorial = textTutorial;
        tutorial.tutorJump = new[] { "Tap to jump!" };
        tutorial.tutorJumpOnButton = new[] { "Tap the button to jump!" };
        tutorial.tutorStars = new[] { "Collect all the stars!" };
        tutorial.tutorBoostRewind = new[] { "Too hard?", "Rewind takes the dot back.", "Tap rewind!" };
        tutorial.tutorBoostFrost = new[] { "This bubble is fast.", "Tap slow!" };
        tutorial.tutorBoostEraser = new[] { "One circle left.", "Tap the eraser!" };
        tutorial.bubble = Go("bubble", tutorial.transform, false).GetComponent<RectTransform>();
        tutorial.bubbleText = Label("bubbleText", tutorial.bubble);
        tutorial.bubbleBoost = Go("bubbleBoost", tutorial.transform, false).GetComponent<RectTransform>();
        Go("bubbleBoostTail", tutorial.bubbleBoost);
        tutorial.bubbleTextBoost = Label("bubbleTextBoost", tutorial.bubbleBoost);
        // Every public TutorialNorm field whose name starts with "arrowLevel" gets a hidden arrow
        // made of three parts. The parts have zero alpha, so show leaves them out until their
        // colour changes. This runs before FillPlaceholders, so those fields are not filled with
        // blanks.
        foreach (var f in typeof(TutorialNorm).GetFields().Where(f => f.Name.StartsWith("arrowLevel")))
        {
            var arrow = Go(f.Name, tutorial.transform, false);
            for (int i = 0; i < 3; i++)
            {
                Add<SpriteRenderer>(f.Name + "Part" + i, arrow.transform).color = new Color(1, 1, 1, 0);
            }
            f.SetValue(tutorial, arrow);
        }

        // The army screen, shown by UIController.GoToArmy.
        var army = Go("Army", r, false);
        ui.army = army;
        var m = Add<QuestManager>("QuestManager", army.transform);
        m.cameraWithSwype = Add<SwypeCamera>("Camera", army.transform);
        // ArmyManager and ArmyTutorial share the QuestManager's object.
        m.armyManager = m.gameObject.AddComponent<ArmyManager>();
        m.armyTutorial = m.gameObject.AddComponent<ArmyTutorial>();
        m.experienceManager = Add<Experience>("Experience", army.transform);
        m.experienceManager.slider = Add<Slider>("experienceSlider", m.experienceManager.transform);
        // Experience.AddExp sets the slider to the stored total, so 1000 is the full bar.
        m.experienceManager.slider.maxValue = 1000;
        m.armyManager.buttons = new List<ButtonInArmy>();
        // The six citizens sit at (150i, 100i), so their heights are 100 to 600. With the 350
        // limit set below, citizens 1 to 3 get the upward dialogue and citizens 4 to 6 the
        // downward one.
        for (int i = 1; i <= 6; i++)
        {
            var citizen = Add<ButtonInArmy>("citizen" + i, army.transform);
            citizen.transform.position = new Vector3(150 * i, 100 * i);
            // A click on a citizen runs its OnClick, which offers that citizen's quest.
            Clickable(citizen.gameObject, citizen.OnClick);
            m.armyManager.buttons.Add(citizen);
        }

        m.SliderHelper = Go("SliderHelper", army.transform, false);
        // The slider helper stays hidden until a find quest starts.
        Clickable(m.SliderHelper, m.SwypeToButtonWithDoneDialogue);
        m.icon = Add<Image>("icon", m.SliderHelper.transform);
        m.slider = Add<Slider>("slider", m.SliderHelper.transform);
        m.sliderValue = Label("sliderValue", m.SliderHelper.transform);
        // Shown once a find quest's count is reached.
        m.greenNotif = Blank(Go("greenNotif", m.SliderHelper.transform, false));
        m.dialogueWindowMaxYForLookUp = 350;
        m.dialogueWindowLookDown = Go("dialogueDown", army.transform, false).transform;
        m.dialogueTitleDown = Label("titleDown", m.dialogueWindowLookDown);
        m.dialogueDescrDown = Label("descrDown", m.dialogueWindowLookDown);
        m.dialogueWindowLookUp = Go("dialogueUp", army.transform, false).transform;
        m.dialogueTitleUp = Label("titleUp", m.dialogueWindowLookUp);
        m.dialogueDescrUp = Label("descrUp", m.dialogueWindowLookUp);
        // Both find-quest dialogue windows report clicks to QuestManager.OnDialogueClick.
        Clickable(m.dialogueWindowLookDown.gameObject, m.OnDialogueClick);
        Clickable(m.dialogueWindowLookUp.gameObject, m.OnDialogueClick);

        var field = Go("Field", army.transform).transform;
        // Three slots: cats (two quests, three cats), rabbits (two) and owl (one). The owl quest
        // opens at level 20, the others at 14.
        m.quests = new List<QuestItem>
        {
            QuestSlot("questCats", army.transform, new[]
            {
                Quest("Lost cats", "Find my two cats!", 2, 20, 1, 14),
                Quest("Cats everywhere", "Find my three cats!", 3, 30, 2, 14)
            }, Zver("cat1", field, 100), Zver("cat2", field, 200), Zver("cat3", field, 300)),
            QuestSlot("questRabbits", army.transform, new[] { Quest("Rabbits", "Two rabbits ran off.", 2, 25, 0, 14) },
                Zver("rabbit1", field, 150), Zver("rabbit2", field, 250)),
            QuestSlot("questOwls", army.transform, new[] { Quest("Owl", "Find the owl.", 1, 40, 0, 20) },
                Zver("owl1", field, 400))
        };

        var travel = Add<TravelQuestItem>("Travel", army.transform);
        m.travelQuest = travel;
        travel.qs = new[]
        {
            Trip("Mountains", "Climb the mountains.", 1.5f, 1, 50),
            Trip("Sea", "Sail the sea.", 2f, 2, 80)
        };
        travel.buttonsToTravel = new List<ButtonInArmy>();
        // PlayerPrefs keys under which the travel quest stores its state.
        travel.PP_TIMESINCELASTENTER = "ppTravelTime";
        travel.PP_CURRENTQUEST = "ppTravelQuest";
        travel.PP_TRAVELSTARTED = "ppTravelStarted";
        travel.SliderHelperTravel = Go("SliderHelperTravel", travel.transform, false);
        Clickable(travel.SliderHelperTravel, travel.HelperButtonClicked);
        travel.iconTravel = Add<Image>("iconTravel", travel.SliderHelperTravel.transform);
        travel.sliderTravel = Add<Slider>("sliderTravel", travel.SliderHelperTravel.transform);
        travel.sliderValueTravel = Label("sliderValueTravel", travel.SliderHelperTravel.transform);
        travel.greenNotifTravel = Blank(Go("greenNotifTravel", travel.SliderHelperTravel.transform, false));
        travel.dialogueWindowLookDown = Go("travelDialogueDown", travel.transform, false).transform;
        travel.dialogueTitleDown = Label("travelTitleDown", travel.dialogueWindowLookDown);
        travel.dialogueDescrDown = Label("travelDescrDown", travel.dialogueWindowLookDown);
        travel.dialogueWindowLookUp = Go("travelDialogueUp", travel.transform, false).transform;
        travel.dialogueTitleUp = Label("travelTitleUp", travel.dialogueWindowLookUp);
        travel.dialogueDescrUp = Label("travelDescrUp", travel.dialogueWindowLookUp);
        // Unlike the find quest, the travel dialogues call the travel quest's OnClickButton
        // directly.
        Clickable(travel.dialogueWindowLookDown.gameObject, travel.OnClickButton);
        Clickable(travel.dialogueWindowLookUp.gameObject, travel.OnClickButton);
        travel.SpeedUpPanel = Go("SpeedUpPanel", travel.transform, false);
        travel.priceForQuest = Label("priceForQuest", travel.SpeedUpPanel.transform);
        travel.timeForAd = Label("timeForAd", travel.SpeedUpPanel.transform);
        travel.moneyInfo = Go("moneyInfo", travel.transform, false);
        travel.moneyInfoText = Label("moneyInfoText", travel.moneyInfo.transform);
        // The shop starts inactive, and the AdButton inside it with it.
        travel.Shop = Add<Animator>("Shop", travel.transform, false);
        travel.AdButton = Blank(Go("AdButton", travel.Shop.transform));

        // Runs after all wiring, so only fields left empty are filled, and before activation, so
        // Awake finds no empty references.
        FillPlaceholders();
        // Registered rather than placed, so it can be loaded by the name "Comix".
        Resources.Register("Comix", Comix());
        // Activation brings every component to life.
        root.SetActive(true);
        return root;
    }

    /// <summary>
    /// The "Comix" prefab: a comic of three frames.
    /// </summary>
    static GameObject Comix()
    {
        // The prefab is not parented to the scene root.
        var comix = new GameObject("Comix");
        var handler = comix.AddComponent<ComixHandler>();
        handler.frames = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            handler.frames[i] = Label("frame" + (i + 1), comix.transform, "comic frame " + (i + 1)).gameObject;
            // Each of the three frames starts hidden, labelled "comic frame 1" to "comic frame 3".
            handler.frames[i].SetActive(false);
        }
        return comix;
    }

    /// <summary>
    /// Each empty reference field gets a hidden object named after it, with a blank image where the
    /// field is an object or an image.
    /// </summary>
    static void FillPlaceholders()
    {
        // ToList takes the list first, so objects created by this loop are not visited themselves.
        foreach (var owner in Host.Engine.Objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList())
        {
            // Only public instance fields are filled; private and static ones are left alone.
            foreach (var f in owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                // The game's own classes are wired by the scene, or at run time.
                if (f.FieldType.Namespace == null || !typeof(Object).IsAssignableFrom(f.FieldType) || f.GetValue(owner) as Object != null) continue;
                // Sprite fields get a fresh 100 by 100 sprite named after the field, with no
                // object.
                if (f.FieldType == typeof(Sprite))
                {
                    f.SetValue(owner, new Sprite(f.Name, new Vector2(100, 100)));
                    continue;
                }
                // For example, an empty ArmyTutorial.hand becomes a hidden "hand" child of the
                // QuestManager object.
                var go = Go(f.Name, owner.transform, false);
                // GameObject fields, Transform-derived fields and Image fields get a blank image,
                // so show prints them once they are active.
                if (f.FieldType == typeof(GameObject) || typeof(Transform).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(Image))
                {
                    Blank(go);
                }
                // A GameObject field takes the object itself. Any other field takes an existing
                // component of its type, such as the Image just added or the Transform; if there
                // is none, one is added through the generic AddComponent by reflection, so an
                // empty ParticleSystem field gets a new ParticleSystem.
                f.SetValue(owner, f.FieldType == typeof(GameObject) ? go : go.GetComponent(f.FieldType)
                    ?? typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(f.FieldType).Invoke(go, null));
            }
        }
    }
}
