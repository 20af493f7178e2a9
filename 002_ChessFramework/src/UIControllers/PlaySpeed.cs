/*
 * Lists play speeds from None through VeryFast; None is the implicit zero default.
 */
namespace ChessFrameWork.UIControllers
{
    [System.Reflection.Obfuscation(Feature = "rule=features:AllObfuscations")]
    public enum PlaySpeed
    {
        None,
        VerySlow,
        Slow,
        Normal,
        Fast,
        VeryFast
    }
}
