/*
 * Empty model that RankingContext binds as a singleton.
 */
using UnityEngine;
using BelriLix;
namespace CellWar
{
    public class RankingModel : ModelBase
    {
    }
}
