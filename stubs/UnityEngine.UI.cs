/*
 * Stand-in for Unity's UI system (UGUI: UnityEngine.UI and UnityEngine.EventSystems): the components keep
 * what is set on them; there is no layout pass and nothing is drawn. A Button's onClick and a Slider's
 * onValueChanged run their listeners. In the game the real UnityEngine.UI assembly takes its place.
 */
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class BaseRaycaster : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    public sealed class CanvasScaler : Behaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; }
        public float matchWidthOrHeight { get; set; }
    }

    public sealed class GraphicRaycaster : EventSystems.BaseRaycaster
    {
    }

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => GetComponent<RectTransform>()!;
    }

    public sealed class Image : Graphic
    {
        public enum Type { Simple, Sliced }

        public Sprite? sprite { get; set; }
        public Type type { get; set; }
        public float pixelsPerUnitMultiplier { get; set; } = 1f;
        public bool preserveAspect { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
    }

    public struct SpriteState
    {
        public Sprite? highlightedSprite;
        public Sprite? pressedSprite;
        public Sprite? selectedSprite;
    }

    public struct Navigation
    {
        public enum Mode { None, Horizontal, Vertical, Automatic, Explicit }

        public Mode mode;
    }

    public class Selectable : Behaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public Graphic? targetGraphic { get; set; }
        /// <summary>
        /// Starts as an all-zero ColorBlock, whose colours are fully transparent, while Unity's
        /// Selectable starts from ColorBlock.defaultColorBlock.
        /// </summary>
        public ColorBlock colors { get; set; }
        public Transition transition { get; set; } = Transition.ColorTint;
        public SpriteState spriteState { get; set; }
        public Navigation navigation { get; set; } = new() { mode = Navigation.Mode.Automatic };
    }

    public sealed class Button : Selectable
    {
        public sealed class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new();
    }

    public sealed class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        public sealed class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;

        public RectTransform? fillRect { get; set; }
        public RectTransform? handleRect { get; set; }
        public Direction direction { get; set; }
        /// <summary>
        /// Setting minValue or maxValue here leaves value as it is, while Unity's Slider re-clamps
        /// value to the new range.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public SliderEvent onValueChanged { get; } = new();

        /// <summary>Clamped to the range and rounded when whole; a change runs onValueChanged.</summary>
        public float value
        {
            get => _value;
            set
            {
                var next = Fit(value);
                if (next == _value) return;
                _value = next;
                onValueChanged.Invoke(next);
            }
        }

        public void SetValueWithoutNotify(float input) => _value = Fit(input);

        private float Fit(float input)
        {
            var clamped = Math.Clamp(input, minValue, maxValue);
            return wholeNumbers ? MathF.Round(clamped) : clamped;
        }
    }

    public sealed class Scrollbar : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        public RectTransform? handleRect { get; set; }
        public Direction direction { get; set; }
    }

    public sealed class ScrollRect : Behaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }

        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float scrollSensitivity { get; set; } = 1f;
        public RectTransform? viewport { get; set; }
        public RectTransform? content { get; set; }
        public Scrollbar? verticalScrollbar { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public float verticalScrollbarSpacing { get; set; }
    }

    public sealed class RectMask2D : Behaviour
    {
    }

    public sealed class LayoutElement : Behaviour
    {
        public bool ignoreLayout { get; set; }
        public float minHeight { get; set; } = -1f;
        public float preferredHeight { get; set; } = -1f;
        public float flexibleWidth { get; set; } = -1f;
    }

    public sealed class RectOffset
    {
        public RectOffset(int left, int right, int top, int bottom) => (this.left, this.right, this.top, this.bottom) = (left, right, top, bottom);

        public int left { get; }
        public int right { get; }
        public int top { get; }
        public int bottom { get; }
    }

    public sealed class VerticalLayoutGroup : Behaviour
    {
        public RectOffset padding { get; set; } = new(0, 0, 0, 0);
        public float spacing { get; set; }
        public bool childControlWidth { get; set; }
        public bool childControlHeight { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
    }

    public sealed class ContentSizeFitter : Behaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode verticalFit { get; set; }
    }
}
