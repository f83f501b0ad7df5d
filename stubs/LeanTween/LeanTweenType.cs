// Stands in for LeanTweenType of the LeanTween library: the eases the game names.
public enum LeanTweenType
{
    linear,
    easeOutCubic,
    easeInBack,
    easeOutBack,
    easeShake
}
