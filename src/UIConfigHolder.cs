using System.Collections.Generic;

/// <summary>
/// A panel's atlas list as LoadHelp delivers it from the panel's .config file.
/// File format: one item a line, two tab-separated fields: the element's path below the panel
/// root (as Transform.Find takes it), then the name of the atlas its sprites come from. Empty
/// lines and lines starting with '#' are skipped, and so is a line without both fields.
/// </summary>
[XLua.LuaCallCSharp(XLua.GenFlag.No)]
public class UIConfigHolder : UnityEngine.Object
{
    public class Item
    {
        public string sName;
        public string atlasName;
    }

    public List<Item> content = new List<Item>();

    public UIConfigHolder(string text)
    {
        if (text == null)
        {
            return;
        }
        foreach (string raw in text.Split('\n'))
        {
            string line = raw.TrimEnd('\r');
            if (line.Length == 0 || line[0] == '#')
            {
                continue;
            }
            string[] fields = line.Split('\t');
            if (fields.Length < 2 || fields[0].Length == 0 || fields[1].Length == 0)
            {
                continue;
            }
            Item item = new Item();
            item.sName = fields[0];
            item.atlasName = fields[1];
            content.Add(item);
        }
    }
}
