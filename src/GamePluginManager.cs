/*
 * Per-device settings of the camera plugin: the factors that flip the live front and back camera
 * pictures on each axis (1 keeps an axis, -1 mirrors it). The photo scene's camera background
 * multiplies its scale by them.
 */
public class GamePluginManager
{
	public float FrontCamScaleXReverse = 1f;
	public float FrontCamScaleYReverse = 1f;
	public float BackCamScaleXReverse = 1f;
	public float BackCamScaleYReverse = 1f;
}
