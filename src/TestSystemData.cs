using System.Collections.Generic;

/// <summary>
/// A test of the test system: its class, level and the bundles to download. CommonTrain.Init
/// fills the table.
/// </summary>
public class TestSystemData
{
    public static Dictionary<TestSystemEnum, TestSystemData> g_data = new Dictionary<TestSystemEnum, TestSystemData>();

    public int mClass;
    public int mLevel;
    public List<string> m_ab_paths;

    public static TestSystemData Get(TestSystemEnum train)
    {
        return g_data[train];
    }
}
