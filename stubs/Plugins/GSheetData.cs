// Stand-in for the base types of the sheet import tool (GSheetData, GSheetDataEntry): an asset holding the rows of a
// sheet imported into the project.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class GSheetDataEntry
{
}

public abstract class GSheetData<Entry> : ScriptableObject where Entry : GSheetDataEntry
{
    public List<Entry> data = new List<Entry>();
}
