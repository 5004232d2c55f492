/*
 * The kind of person input that InteractionController.HandleEvent dispatches. Pen, touch and stylus
 * callers name their source; each of those names is the same value as the plain Down, Move or Up.
 */
namespace EldeVel.InteractionControls
{
    public enum InteractionEventType
    {
        Down,
        Move,
        Up,
        PenDown = Down,
        TouchDown = Down,
        TouchMove = Move,
        TouchUp = Up,
        StylusDown = Down,
        StylusMove = Move,
        StylusUp = Up
    }
}
