/*
 * A count and a Transform list; the list is null in a default instance.
 */
using System.Collections.Generic;
using UnityEngine;

public struct stLineInfo
{
    public  int count;
    public List<Transform> targetlist;
}
