/// <summary>
/// Six canvas kinds, 0 to 5; Art builds the Kinect cursor's canvas as mouseCanvas.
/// </summary>
public enum CanvasType
{
    gameCanvas,
    sceneCanvas,
    defaultCanvas,
    menuCanvas,
    popUpCanvas,
    mouseCanvas
}
