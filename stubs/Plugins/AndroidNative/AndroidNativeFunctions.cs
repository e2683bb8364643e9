// Stand-in for the Android native functions plug-in: device facts, which this machine does not report.
/// <summary>
/// Off Android the plug-in has no device to ask: the CPU frequency is 0 and the device fields are empty.
/// </summary>
public static class AndroidNativeFunctions
{
	public static long GetMaxCpuFrequency()
	{
		return 0;
	}

	public static AndroidOsVersion GetDeviceInfo()
	{
		return new AndroidOsVersion();
	}

	public static AndroidOsBuild GetDeviceInfoBuild()
	{
		return new AndroidOsBuild();
	}
}

/// <summary>The fields of android.os.Build.VERSION the code reads.</summary>
public class AndroidOsVersion
{
	public string RELEASE = string.Empty;
}

/// <summary>The fields of android.os.Build the code reads; unknown ones are null.</summary>
public class AndroidOsBuild
{
	public string BOARD;
	public string BRAND;
	public string MANUFACTURER;
	public string MODEL;
	public string PRODUCT;
	public string SERIAL;
	public long TIME;
}
