public enum eScriptSign
{
    /// <summary>
    /// Each member's value matches the operator code given in its comment, so these numbers must
    /// not change.
    /// </summary>
    NotFind = 0,//算符为0：NotFind
    Equal = 1,//算符为1：等号
    Less = 2,//算符为2：小于
    More = 3,//算符为3：大于
    LessAndEqual = 4,//算符为4：小于等于
    MoreAndEqual = 5,//算符为5:大于等于
    UnEqual = 6,//算符为6：不等于
}
