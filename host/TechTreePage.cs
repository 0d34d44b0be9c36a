// The start's tech tree page: the carousel menu with its grid, sidebar and the prefabs it builds
// nodes, tiers and buttons from, with their serialized UI parts filled as the game's prefabs hold them.
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class TechTreePage
{
    public static TechTreeUI Add(Transform parent)
    {
        // Prefabs are assets: kept under an inactive holder so they never run.
        var prefabs = new GameObject("TechTreePrefabs").transform;
        prefabs.gameObject.SetActive(false);

        var pageObject = WorldTools.Child(parent, "TechTreeUI");
        // Inactive while its fields are filled, as when Unity loads a scene.
        pageObject.SetActive(false);
        var page = pageObject.AddComponent<TechTreeUI>();
        page.menuCG = pageObject.AddComponent<CanvasGroup>();
        page.menuCG.SetCGActive(false);
        Fill(page);
        page.menuName = "Tech Tree";
        page.menuPriority = 1;
        page.coreTypesToDisplay.AddRange(new[] { ResearchCoreDefinition.CoreType.Red, ResearchCoreDefinition.CoreType.Green, ResearchCoreDefinition.CoreType.Blue, ResearchCoreDefinition.CoreType.Magenta });
        page.corePrefab = Widget<CoreNeedCard>(prefabs, "CoreCard");
        SceneUI.SetSerialized(page.corePrefab, "defaultTextColor", Color.white);
        SceneUI.SetSerialized(page.corePrefab, "negativeTextColor", Color.red);
        page.tierUIPrefab = Widget<TechTreeTierUI>(prefabs, "Tier", "heroTechMouseInteraction");
        page.tierUIPrefab.xfm = page.tierUIPrefab.gameObject.AddComponent<RectTransform>();
        page.categoryButtonPrefab = Widget<TechTreeCategoryButton>(prefabs, "CategoryButton");
        var quickScroll = page.quickScrollButtonPrefab = Widget<TechTreeQuickScrollButton>(prefabs, "QuickScrollButton");
        quickScroll.unknownOutlineColor = quickScroll.unknownTextColor = new Color(0.5f, 0.5f, 0.5f);
        quickScroll.unknownInteriorColor = new Color(0.1f, 0.1f, 0.1f);
        quickScroll.hoveredOutlineColor = quickScroll.hoveredTextColor = quickScroll.validTextColor = Color.white;
        quickScroll.hoveredInteriorColor = new Color(0.25f, 0.25f, 0.25f);
        quickScroll.selectedOutlineColor = quickScroll.selectedTextColor = Color.cyan;
        quickScroll.selectedInteriorColor = new Color(0f, 0.3f, 0.3f);
        page.productionTerminalGroupPrefab = Widget<TechTreePTGroup>(prefabs, "PTGroup").gameObject;

        var sidebar = page.sidebarUI = Widget<TechTreeSidebar>(page.transform, "Sidebar", "unlockCoreReq");
        // These two sit in rows that are hidden when the unlock needs none.
        InRow(sidebar.unlockCoreReq.transform);
        InRow(sidebar.powerRequired.transform);
        for (int i = 0; i < 3; i++)
        {
            var row = Widget<UnlockSidebarInfo>(sidebar.transform, "UnlockRow" + i);
            row.ingredients = new[] { Ingredient(row.transform, "Ingredient0"), Ingredient(row.transform, "Ingredient1") };
            sidebar.instancedUnlockList.Add(row);
        }

        var grid = page.gridUI = Widget<TechTreeGrid>(page.transform, "Grid");
        grid._tierHeight = 240f;
        grid._tierPadding = 40f;
        grid._categoryWidth = 320f;
        grid._categorySpacing = 16f;
        grid.categoryPrefab = Widget<TechTreeCategoryContainer>(prefabs, "Category");
        var node = grid.elementPrefab = Widget<TechTreeNode>(prefabs, "Node", "coreSquare");
        node.xfm = node.gameObject.AddComponent<RectTransform>();
        node.activateTime = 1f;
        node.fillCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        node.activeTextColor = Color.green;
        node.blockedTextColor = Color.blue;
        node.hintedTextColor = Color.cyan;
        node.unaffordableTextColor = Color.red;
        node.inactiveTextColor = Color.white;

        pageObject.SetActive(true);
        return page;
    }

    // A new object holding a T, its UI parts filled before it wakes; named fields of the game's
    // widget types get a widget of their own.
    public static T Widget<T>(Transform parent, string name, params string[] widgets) where T : Component
    {
        return (T)Widget(typeof(T), parent, name, widgets);
    }

    static Component Widget(Type type, Transform parent, string name, params string[] widgets)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        Component widget = Fill(go.AddComponent(type), widgets);
        go.SetActive(true);
        return widget;
    }

    // Each empty serialized UI part (a text, image, canvas group, rect, button, scroll part or game
    // object) gets a child object holding it.
    static T Fill<T>(T component, params string[] widgets) where T : Component
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = component.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo field in t.GetFields(flags))
            {
                if (!field.IsPublic && !field.IsDefined(typeof(SerializeField)) || (field.GetValue(component) as UnityEngine.Object) != null)
                    continue;
                Type type = field.FieldType;
                if (type == typeof(GameObject))
                    field.SetValue(component, WorldTools.Child(component.transform, field.Name));
                else if (Array.IndexOf(widgets, field.Name) >= 0 && (type.IsArray || type.IsGenericType))
                    field.SetValue(component, Parts(type, component.transform, field.Name));
                else if (Array.IndexOf(widgets, field.Name) >= 0)
                    field.SetValue(component, Widget(type, component.transform, field.Name));
                else if (typeof(Component).IsAssignableFrom(type) && (type.Namespace == "UnityEngine" || type.Namespace == "UnityEngine.UI" || type.Namespace == typeof(TextMeshProUGUI).Namespace))
                    field.SetValue(component, WorldTools.Child(component.transform, field.Name).AddComponent(type));
            }
        }
        return component;
    }

    // A named list or array of parts gets two.
    static object Parts(Type type, Transform parent, string name)
    {
        Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
        var parts = Array.CreateInstance(element, 2);
        for (int i = 0; i < parts.Length; i++)
            parts.SetValue(element == typeof(GameObject) ? WorldTools.Child(parent, name + i) : WorldTools.Child(parent, name + i).AddComponent(element), i);
        return type.IsArray ? parts : Activator.CreateInstance(type, parts);
    }

    // A recipe row's ingredient: a container holding its icon, name and count.
    static UnlockSidebarInfo.UnlockIngredient Ingredient(Transform row, string name)
    {
        var container = WorldTools.Child(row, name).transform;
        return new UnlockSidebarInfo.UnlockIngredient { Container = container.gameObject, Icon = WorldTools.Child<Image>(container, "Icon"), Name = WorldTools.Child<TextMeshProUGUI>(container, "Name"), Count = WorldTools.Child<TextMeshProUGUI>(container, "Count") };
    }

    static void InRow(Transform part)
    {
        var row = WorldTools.Child(part.parent, part.name + "Row");
        part.SetParent(row.transform, false);
    }
}
