// Stand-in for the UI Extensions menu system (namespace UnityEngine.UI.Extensions) as the project calls
// it: Menu<T> with its static Instance, Open and Close, the slide animations the menus play, and
// MenuManager with its stack of open menus. A manager holds menu prefabs registered by type name;
// Open instantiates the prefab under the manager that holds it, or, when no manager holds one, makes
// the menu as a placeholder under the newest manager.
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    public abstract class Menu : MonoBehaviour
    {
        /// <summary>Closing destroys the menu object; otherwise it is only hidden.</summary>
        public bool DestroyWhenClosed = true;

        /// <summary>The manager whose stack holds this menu.</summary>
        internal MenuManager owner;

        public abstract void OnBackPressed();
    }

    public abstract class Menu<T> : Menu where T : Menu<T>
    {
        /// <summary>Seconds a slide takes.</summary>
        const float SLIDE_TIME = 0.3f;

        public static T Instance { get; private set; }

        protected EventSystem eventSystem;

        protected virtual void Awake()
        {
            Instance = (T)this;
            eventSystem = EventSystem.current;
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this) Instance = null;
        }

        /// <summary>Shows the menu on top of its manager's stack, creating it when it does not exist.</summary>
        public static void Open()
        {
            if (Instance == null)
            {
                MenuManager manager = MenuManager.InstanceHasPrefab(typeof(T).Name) ?? MenuManager.Instances.LastOrDefault();
                if (manager == null)
                {
                    Debug.LogError("No MenuManager to open " + typeof(T).Name);
                    return;
                }
                manager.CreateInstance<T>();
            }
            else
            {
                Instance.gameObject.SetActive(true);
            }
            Instance.owner.OpenMenu(Instance);
        }

        public static void Close()
        {
            if (Instance == null)
            {
                Debug.LogErrorFormat("Trying to close menu {0} but Instance is null", typeof(T).Name);
                return;
            }
            Instance.owner.CloseMenu(Instance);
        }

        public override void OnBackPressed()
        {
            Close();
        }

        /// <summary>
        /// Slides the panel in from its side (left or right) to its resting place; with showBg the
        /// menu's own background image fades in too.
        /// </summary>
        protected void DoAnimSlideIn(RectTransform tf, bool isInLeft = false, bool showBg = false)
        {
            float width = tf.rect.width;
            tf.anchoredPosition = new Vector2(isInLeft ? -width : width, tf.anchoredPosition.y);
            tf.DOAnchorPosX(0f, SLIDE_TIME);
            Image bg = GetComponent<Image>();
            if (showBg && bg != null)
            {
                float alpha = bg.color.a;
                bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, 0f);
                bg.DOFade(alpha, SLIDE_TIME);
            }
        }

        /// <summary>Slides the panel out to its side (the background fading with hideBg), then closes the menu.</summary>
        protected void DoAnimSlideOut(RectTransform tf, bool isInLeft = false, bool hideBg = false)
        {
            float width = tf.rect.width;
            Image bg = GetComponent<Image>();
            if (hideBg && bg != null) bg.DOFade(0f, SLIDE_TIME);
            tf.DOAnchorPosX(isInLeft ? -width : width, SLIDE_TIME).OnComplete(() => Close());
        }
    }

    public class MenuManager : MonoBehaviour
    {
        /// <summary>Menu prefabs this manager opens; the first is opened on Start.</summary>
        public List<Menu> MenuScreens = new List<Menu>();

        /// <summary>Every live manager, in the order they woke.</summary>
        public static List<MenuManager> Instances { get; } = new List<MenuManager>();

        readonly Stack<Menu> menuStack = new Stack<Menu>();

        protected virtual void Awake()
        {
            Instances.Add(this);
        }

        protected virtual void OnDestroy()
        {
            Instances.Remove(this);
        }

        protected virtual void Start()
        {
            if (MenuScreens.Count > 0 && MenuScreens[0] != null)
            {
                Menu first = CreateInstance(MenuScreens[0]);
                OpenMenu(first);
            }
        }

        /// <summary>The live manager that holds a prefab for the menu type of that name, or null.</summary>
        public static MenuManager InstanceHasPrefab(string menuName) =>
            Instances.FirstOrDefault(m => m.MenuScreens.Any(p => p != null && p.GetType().Name == menuName));

        public Stack<Menu> getMenuStack() => menuStack;

        internal void CreateInstance<T>() where T : Menu
        {
            Menu prefab = MenuScreens.FirstOrDefault(p => p != null && p is T);
            if (prefab != null)
            {
                CreateInstance(prefab);
                return;
            }
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            go.transform.SetParent(transform, false);
            Placeholders.MarkPlaceholder(go);
            var menu = go.AddComponent<T>();
            menu.owner = this;
            go.SetActive(true);
        }

        Menu CreateInstance(Menu prefab)
        {
            Menu menu = Instantiate(prefab, transform);
            menu.name = prefab.name;
            menu.owner = this;
            menu.gameObject.SetActive(true);
            return menu;
        }

        public void OpenMenu(Menu menu)
        {
            menu.owner = this;
            menuStack.Push(menu);
        }

        public void CloseMenu(Menu menu)
        {
            if (menuStack.Count == 0)
            {
                Debug.LogErrorFormat("{0} cannot be closed because menu stack is empty", menu.GetType().Name);
                return;
            }
            if (menuStack.Peek() != menu)
            {
                Debug.LogErrorFormat("{0} cannot be closed because it is not on top of stack", menu.GetType().Name);
                return;
            }
            CloseTopMenu();
        }

        public void CloseTopMenu()
        {
            Menu menu = menuStack.Pop();
            if (menu.DestroyWhenClosed) Destroy(menu.gameObject);
            else menu.gameObject.SetActive(false);
        }
    }
}
