/*
 * Holds a list of race transforms; it starts empty and nothing here fills it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CellWar
{
    public class MonsterModel
    {
        public List<Transform> RaceList = new List<Transform>();
    }
}
