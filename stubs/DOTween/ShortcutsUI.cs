// Stand-in for DOTween's UI module (DOTweenModuleUI): the RectTransform shortcuts and the graphic fade the menus call, tweening
// one axis of anchoredPosition from the value it has when the tween starts. Each tween has its RectTransform
// as target.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            ShortcutExtensions.FloatTween(target, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            ShortcutExtensions.FloatTween(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            ShortcutExtensions.FloatTween(target, () => target.color.a,
                a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
    }
}
