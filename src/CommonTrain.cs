using System.Collections.Generic;

/// <summary>
/// The tests of the test system.
/// </summary>
public class CommonTrain
{
    public static void Init()
    {
        TestSystemData.g_data[TestSystemEnum.Class1_Level1] = new TestSystemData()
        {
            mClass = 1,
            mLevel = 1,
            m_ab_paths = new List<string>() { "prefab/testsystem_1_1", "sprite/testsystem_1_1" },
        };
    }
}
