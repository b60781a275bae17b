using System.Collections.Generic;

/// <summary>
/// The games of each age level as "SceneEnum|chinese name"; "None|" marks a place without a game.
/// </summary>
public class OnePackCtl
{
    public static List<string> mClass0 = new List<string>() { "KnowTheTriangle|认识三角形", "None|敬请期待" };
    public static List<string> mClass1 = new List<string>() { "None|敬请期待" };
    public static List<string> mClass2 = new List<string>() { "None|敬请期待" };
}
