// Stand-in for the LeanTween package's LeanTweenType (outside package code): the easings the game names.
public enum LeanTweenType
{
    notUsed,
    linear,
    easeOutExpo,
}
