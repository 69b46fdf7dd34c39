/// <summary>
/// A single static int, ver, shared program-wide as one value.
/// </summary>
public class AssetBundleManager
{
	public static int ver;
}
