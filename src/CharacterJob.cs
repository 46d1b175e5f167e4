/// <summary>
/// The four jobs in the order they stand around the role-select stage: LoginScene turns the stage
/// 90 degrees per step and wraps from 4 to 1, so the numbers must run 1 to 4 in stage order
/// (shengwushi at 0 degrees, chiKe at 270, zhaohuanshi at 180, faShi at 90).
/// </summary>
public enum CharacterJob
{
    shengwushi = 1,
    chiKe = 2,
    zhaohuanshi = 3,
    faShi = 4,
}
