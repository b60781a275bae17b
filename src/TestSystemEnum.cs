/// <summary>
/// The tests of the test system, by class and level.
/// </summary>
public enum TestSystemEnum
{
    Class1_Level1,
}
