// Stands in for TrackedBundleVersionInfo, the record of one bundle version that
// src/TrackedBundleVersion.cs builds: the version string and its index.
public class TrackedBundleVersionInfo
{
	public string version;
	public int index;

	public TrackedBundleVersionInfo(string version, int index)
	{
		this.version = version;
		this.index = index;
	}

	public override string ToString()
	{
		return version;
	}
}
