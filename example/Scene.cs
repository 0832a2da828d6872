// The host's part, as the engine and its editor do it: builds the scene (game objects, components,
// their serialized fields and the scene's data), starts a new game and runs frames. The example and
// the tests play this same scene.
using System.Collections.Generic;
using System.Reflection;
using DLC.NGO;
using ProjectUV;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    public const float SecondsPerDay = 1;

    public GlobalPlayer Player { get; private set; }
    public NgoManager NgoManager { get; private set; }
    public BuildingsManager Buildings { get; private set; }

    public static Scene Play()
    {
        Scene scene = new Scene();
        Host.NewScene();

        // Built inactive so that GlobalManager's Awake waits until SetActive(true) below. That
        // Awake looks up Timer and SoundsManager and initializes the IInitializable components
        // such as NgoManager, so by then every component must be added and its fields set.
        GameObject global = Inactive("GlobalManager");
        global.AddComponent<Timer>();
        SoundsManager sounds = global.AddComponent<SoundsManager>();
        Wire(sounds, "audioSource", global.AddComponent<AudioSource>());
        Wire(sounds, "newTaskSound", new AudioClip { name = "new_task" });
        scene.NgoManager = global.AddComponent<NgoManager>();
        // GREEN's task needs a Gdp of at least 120. With the block at 100, RecalculateGdpFromBlock
        // gives 100 × (1 + 20 / 100) = 120 once GdpModifier is 20. RED's task reads
        // RelationModifier through the PLAYER_RELATION mapping, and only RED has
        // isAppearEventRandom set.
        scene.NgoManager.Organizations = new List<Organization>
        {
            // Relation 75 on a curve from 0 to 2 scales the GDP modifier by 1.5.
            Organization("GREEN", 75, new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 2)),
                Effect(ParameterProvider.ParameterMappingType.PLAYER_MONEY, "GdpModifier", 10),
                Task("GREEN_TASK_TREES", ParameterProvider.ParameterMappingType.PLAYER_MONEY, "Gdp", 120), false),
            Organization("RED", 30, new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 2)),
                Effect(ParameterProvider.ParameterMappingType.PLAYER_RELATION, "RelationModifier", 5),
                Task("RED_TASK_AID", ParameterProvider.ParameterMappingType.PLAYER_RELATION, "RelationModifier", 10), true)
        };
        // EventManager.Tick runs the NGO checks only on days that are multiples of 5. Each miss in
        // the random draw adds 5 to IntervalWithNgoEventDrawFail.
        scene.NgoManager.CheckNgoEventInterval = 5;
        // The random draw hits when Random.Range(0, 100), a value from 0 to 99, is below 20 plus
        // the fail bonus. With no bonus, 20 of the 100 values hit.
        scene.NgoManager.BaseChanceToNgoEvent = 20;
        scene.NgoManager.OnEachDayWithoutNgoEventChanceIncreaseCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(30, 60));
        scene.NgoManager.RelationLossOnIgnore = 5;
        global.AddComponent<GlobalManager>();
        // Activation runs the deferred Awake, so GlobalManager.Instance and its managers exist
        // from here on.
        global.SetActive(true);

        new GameObject("NgoTaskManager").AddComponent<NgoTaskManager>();

        // Inactive for the same reason, so that any Awake of UnityUiRoot runs only after its
        // fields are wired.
        GameObject ui = Inactive("UI");
        UnityUiRoot root = ui.AddComponent<UnityUiRoot>();
        Wire(root, "popupWindow", Hidden<UiPopupWindow>("Popup", "titleText", "contentText"));
        Wire(root, "ngoTaskCompletePopup", Hidden<UiNgoTaskCompletePopup>("NgoTaskCompletePopup", "taskText"));
        UiNgoMainWindow mainWindow = Hidden<UiNgoMainWindow>("NgoMainWindow");
        // The view template stays inactive; UiNgoMainWindow.Show instantiates a copy per
        // organization and activates it.
        Wire(mainWindow, "organizationViewPrefab", Hidden<UiOrganizationView>("OrganizationView", "infoText"));
        Wire(root, "ngoMainWindow", mainWindow);
        Wire(root, "buildingInProvinceCircularMenu", new GameObject("BuildingMenu").AddComponent<UiCircleMenu>());
        DebugEventStarterWindow debugWindow = Hidden<DebugEventStarterWindow>("DebugEventStarterWindow");
        // eventIdText is a public field, so it is set directly rather than through Wire.
        debugWindow.eventIdText = debugWindow.gameObject.AddComponent<InputField>();
        Wire(root, "windowsToSpawn", new List<UiBaseWindow> { debugWindow });
        ui.SetActive(true);

        scene.Buildings = new GameObject("BuildingsManager").AddComponent<BuildingsManager>();
        Wire(scene.Buildings, "buildingInCircleMenuPrefab", Hidden<UiCircleBuildingAtProvince>("BuildingEntry", "buildingIdText"));
        scene.Buildings.AvailableBuildings = new List<ProvinceBuilding> { new ProvinceBuilding { BuildingId = "FACTORY" }, new ProvinceBuilding { BuildingId = "MINE" } };
        scene.Buildings.EffectSettings = new List<ProvinceBuildingEffectSettings> { new ProvinceBuildingEffectSettings { EffectType = ProvinceBuildingEffectType.MONEY } };

        // The reward event of the tasks.
        WorldEvent thanks = new WorldEvent { id = "NGO_THANKS" };
        thanks.effects.Add(Effect(ParameterProvider.ParameterMappingType.ORGANIZATION_RELATIONS, OrganizationRelations.ADD_RELATION_TO_ACTIVE_ORGANIZATIONS, 5));
        // Registered in the global list so that GetEventById finds it for the tasks'
        // eventIdWhenWin. An unregistered id makes TriggerEvent log an error and return.
        GlobalManager.Instance.events.AddEventToGlobalList(thanks);

        scene.Player = new GlobalPlayer(1, "PL");
        scene.Player.Economy.Money.GdpBlock = 100;
        // GdpModifier starts at 0, so this sets Gdp to 100 × (1 + 0 / 100) = 100.
        scene.Player.Economy.Money.RecalculateGdpFromBlock();
        scene.Player.BaseRelations["DE"] = 20;
        // DE's player is only in Players, where EventManager.TriggerEvent looks up a country id;
        // any other id falls back to GlobalManager.Player.
        GlobalManager.Instance.Players.Add(new GlobalPlayer(2, "DE"));
        // Adds PL to Players, registers the event manager to tick each game day and refreshes the
        // NGO manager.
        GlobalManager.Instance.StartNewGame(scene.Player);
        GlobalManager.Instance.relations.UpdateRelation(true);
        return scene;
    }

    // Four frames a game day.
    public static void RunDays(int days)
    {
        // RunDays(10) steps 40 frames of 0.25 seconds each.
        for (int frame = 0; frame < days * 4; frame++)
        {
            Host.Frame(SecondsPerDay / 4);
        }
    }

    // Sets a serialized field, as the engine does when it loads the scene.
    public static void Wire(object target, string field, object value)
    {
        // GetField on the runtime type finds that type's own private fields but not private ones
        // declared on a base class. An unknown name gives null, and SetValue then throws
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    public static EffectValue Effect(ParameterProvider.ParameterMappingType mapping, string property, float value)
    {
        // Behaviour stays at its default, permanent, so ApplyStart adds Value on every start of
        // the event and ApplyEnd leaves the property alone.
        return new EffectValue { ParameterMapping = mapping, ParameterToModify = property, Value = value };
    }

    // A unique task, completed when the property is at least the given value.
    public static OrganizationTask Task(string id, ParameterProvider.ParameterMappingType mapping, string property, float atLeast)
    {
        OrganizationTask task = new OrganizationTask { uniqueId = id, titlenKey = id + "_TITLE", desctiptionKey = id + "_DESC", isUnique = true,
            relationGainOnComplete = 10, relationLossOnResign = 5, eventIdWhenWin = "NGO_THANKS" };
        task.conditions.Add(new PropertyTaskCondition { ParameterMapping = mapping, PropertyName = property, FloatArg = atLeast });
        return task;
    }

    private static Organization Organization(string id, float relation, AnimationCurve curve, EffectValue modifier, OrganizationTask task, bool isAppearEventRandom)
    {
        Organization organization = new Organization();
        organization.organizationId = id;
        organization.organizationName = id;
        // The views and the task popup pass this key to LanguageManager.GetValue. For GREEN that
        // returns NGO_GREEN_NAME itself when en.txt has no line for it.
        organization.organizationNameKey = "NGO_" + id + "_NAME";
        organization.organizationDescriptionKey = "NGO_" + id + "_DESC";
        organization.organizationRelations = new OrganizationRelations(ParameterProvider.ParameterMappingType.ORGANIZATION_RELATIONS, null);
        organization.organizationRelations.ParameterValue = relation;
        organization.ModifierValueFactorByRelationsAnimationCurve = curve;
        organization.organizationModifiers.Add(modifier);
        // ScriptableObject instances are made with CreateInstance, not with new.
        NgoTaskData taskData = ScriptableObject.CreateInstance<NgoTaskData>();
        taskData.organizationTasks = new List<OrganizationTask> { task };
        organization.taskDataList.Add(taskData);
        organization.taskPickOnActivateCooldown = 2;
        organization.taskPickOnCompleteCooldown = 5;
        organization.taskPickOnResignCooldown = 10;
        organization.unignoreCooldown = 30;
        organization.isAppearEventRandom = isAppearEventRandom;
        organization.appearEvent = new NgoEvent { id = id + "_APPEAR" };
        organization.appearEvent.effects.Add(Effect(ParameterProvider.ParameterMappingType.ORGANIZATION_RELATIONS, OrganizationRelations.ACTIVATE_NGO_ORGANIZATION, 0));
        return organization;
    }

    private static GameObject Inactive(string name)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    // A hidden object with the component and a Text for each named field.
    private static T Hidden<T>(string name, params string[] textFields) where T : MonoBehaviour, new()
    {
        // Inactive, so the component does not Awake until something activates it or a copy of it.
        T component = Inactive(name).AddComponent<T>();
        foreach (string field in textFields)
        {
            // Each Text sits on the object itself; Program reads the organization views' text back
            // with GetComponent<Text>().
            Wire(component, field, component.gameObject.AddComponent<Text>());
        }
        return component;
    }
}
