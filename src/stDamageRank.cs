/// <summary>
/// Damage ranking row whose four fields are all strings.
/// </summary>
public struct stDamageRank
{
        public string level;
        public string name;
        public string gsvalue;
        public string damage;
}
