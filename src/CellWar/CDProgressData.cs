/*
 * Plain data holder pairing a race id and a monster id with a float progress value.
 */
using BelriLix;
using ConfigData;
using DG.Tweening;
using MonoEngine;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;

namespace CellWar
{
    public class CDProgressData
    {
        public int raceId;
        public int monsterId;
        public float progress;
    }
}
