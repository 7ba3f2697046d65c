/*
 * Enums for tween settings: easing curves, looping, playback direction and the pointer events that
 * trigger playback.
 */
namespace uTools
{
    public enum EaseType
    {
        /// <summary>
        /// none is zero, the default for an unset EaseType field.
        /// </summary>
        none,
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeInQuart,
        easeOutQuart,
        easeInOutQuart,
        easeInQuint,
        easeOutQuint,
        easeInOutQuint,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeInExpo,
        easeOutExpo,
        easeInOutExpo,
        easeInCirc,
        easeOutCirc,
        easeInOutCirc,
        linear,
        spring,
        easeInBounce,
        easeOutBounce,
        easeInOutBounce,
        easeInBack,
        easeOutBack,
        easeInOutBack,
        easeInElastic,
        easeOutElastic,
        easeInOutElastic,
        punch,
    }
    public enum LoopStyle
    {
        /// <summary>
        /// Once is zero, the default for an unset LoopStyle field.
        /// </summary>
        Once,
        Loop,
        PingPong
    }

    public enum PlayDirection
    {
        /// <summary>
        /// Cast to int, these give a sign: -1, 0 or +1.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    public enum Trigger
    {
        /// <summary>
        /// Implicit values run 0 through 4 in declared order.
        /// </summary>
        OnPointerEnter, OnPointerDown, OnPointerClick, OnPointerUp, OnPointerExit,
    }
}
