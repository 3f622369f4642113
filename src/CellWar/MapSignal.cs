/*
 * Groups the map's strange signals on one shared singleton. MapContext binds this same instance
 * for injection, so injected users and direct Singleton<MapSignal>.Instance callers dispatch and
 * listen on the same objects. Each field is created once with the instance and has fixed payload
 * types, such as Vector3 touch positions, or an int with a bool for the generator speed-up.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace CellWar
{
    public class MapSignal : BelriLix.Singleton<MapSignal>
    {
        public Signal VSTipOverSignal = new Signal();
        public Signal<Vector3> TouchPosEnd = new Signal<Vector3>();
        public Signal<Vector3> TouchPosMove = new Signal<Vector3>();

        public Signal<MvcSignalData> CreatRaceSignal = new Signal<MvcSignalData>();

        public Signal CreatFightRoomSignal = new Signal();
        public Signal DestroyFightRoomSignal = new Signal();

        public Signal<bool> CreatPreviewSignal = new Signal<bool>();
        public Signal PlayMagicEndSignal = new Signal();
        public Signal<Vector3, int> TowerPosSignal = new Signal<Vector3, int>();
        public Signal<Vector3, int> TowerPosReSetSignal = new Signal<Vector3, int>();
        //生产装置加速
        public Signal<int, bool> GeneratorSpeedUpSignal = new Signal<int, bool>();
        public Signal<int, Transform> FogVisualFieldSignSignal = new Signal<int, Transform>();

        public Signal<int> CreatBuilderSignal = new Signal<int>();
        //怪物死亡
        public Signal<int,int> DeathMonsterSignal = new Signal<int,int>();

        public MapSignal()
        {
        }
    }
}
