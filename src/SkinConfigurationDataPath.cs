using System;

/// <summary>
/// Where the SkinConfigurationData of the skin with this key lies, below
/// SkinConfigurationManager.basePath in Resources.
/// </summary>
[Serializable]
public class SkinConfigurationDataPath
{
	public string skinKey;
	public string configurationPath;
}
