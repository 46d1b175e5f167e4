/// <summary>
/// UI camera kinds; PerspectiveTwo is 10, so no member takes 4 to 9.
/// </summary>
public enum eUICameraType
{
    None = 0,
    OrthographicOne = 1,
    OrthographicTwo = 2,
    PerspectiveOne = 3,
    PerspectiveTwo = 10,
}
