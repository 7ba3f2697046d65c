/*
 * Builds a grid dungeon floor in a Unity scene from a row-major array of long bit flags, one per
 * cell, and answers movement and event queries against those flags. Initialize turns each cell's
 * bits into floor, wall, door, pillar, light, gate and event models parented under this object.
 * For each cell it also registers minimap objects returned by View in mappingData, where they stay
 * hidden until the cell is revealed. The MapUnit array holds each cell's current flags, its scene
 * objects for distance culling and its east and south Door components, which CanMove hands back.
 * After loading, SetFootPrint and OpenAroundBossRoom mark cells visited and reveal them, and
 * MapUpdate applies new flag values by diffing old and new bits to create or remove souls, boxes,
 * drops, raids and traps. Most members depend on size_x, map and mappingData, which only
 * Initialize sets, so it must run first.
 */
using TALVORA.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Peltevex.Common;
using Peltevex.Http.Dungeon;
using Peltevex.Scenes.Dungeon;
using Peltevex.Scenes.Dungeon.MapModel;
using Peltevex.Scenes.Dungeon.Setting;

namespace Peltevex.Scenes.Dungeon
{
    public class Stage : MonoBehaviour
    {
        /// <summary>
        /// Culling radius in grid cells, measured as Manhattan distance from the player.
        /// CullingCheck picks one of these four by graphics quality, and a cell farther away than
        /// the radius has its scene models deactivated.
        /// </summary>
        private const int CULLING_LEN_HIGH = 7;

        /// <summary>
        /// Used for Normal quality and for any quality level the switch in CullingCheck does not
        /// list.
        /// </summary>
        private const int CULLING_LEN_MID = 5;

        private const int CULLING_LEN_LOW = 5;

        /// <summary>
        /// Lowest quality keeps only cells within four steps of the player active.
        /// </summary>
        private const int CULLING_LEN_LOWEST = 4;

        /// <summary>
        /// Prefab variant arrays. Floors, paths, corners, walls and pillars are picked by
        /// RandomPattern seeded from the cell index, so each of those arrays needs at least one
        /// entry, and a given cell shows the same variant on every load. Doors and lights are
        /// picked with UnityEngine.Random and can differ between loads. Only lightMdl is checked
        /// for emptiness before use.
        /// </summary>
        [SerializeField]
        private GameObject[] wallMdl;
        [SerializeField]
        private GameObject[] roomWallDoubleMdl;
        [SerializeField]
        private GameObject[] roomWallSingleMdl;
        [SerializeField]
        private GameObject[] doorMdl;
        [SerializeField]
        private GameObject[] floorMdl;
        [SerializeField]
        private GameObject[] pathMdl;
        [SerializeField]
        private GameObject[] cornerMdl;
        [SerializeField]
        private GameObject[] pillarMdl;
        [SerializeField]
        private GameObject[] lightMdl;
        /// <summary>
        /// Single prefabs for the stairs gate, the hazard overlays (damage, dark, rotate) and the
        /// event models (soul, raid, box, drop and both trap kinds). Initialize and the Create
        /// methods instantiate them at cell centres.
        /// </summary>
        [SerializeField]
        private GameObject gateMdl;
        [SerializeField]
        private GameObject damageMdl;
        [SerializeField]
        private GameObject darkMdl;
        [SerializeField]
        private GameObject rotMdl;
        [SerializeField]
        private GameObject soulMdl;
        [SerializeField]
        private GameObject raidMdl;
        [SerializeField]
        private GameObject boxMdl;
        [SerializeField]
        private GameObject dropMdl;
        [SerializeField]
        private GameObject trapMdl;
        [SerializeField]
        private GameObject newTrapMdl;
        [SerializeField]
        private GameObject cancelTrapMdl;

        /// <summary>
        /// Optional decoration sets for SetAdditionalModel, tried in the order room, door, straight
        /// path, corner. A set whose obj array is null or empty is passed over, and the next one in
        /// that order is tried.
        /// </summary>
        [SerializeField]
        private AdditionalObj pathAdd;
        [SerializeField]
        private AdditionalObj cornerAdd;
        [SerializeField]
        private AdditionalObj doorAdd;
        [SerializeField]
        private AdditionalObj roomAdd;

        // ↑ここまでインスペクタの設定の変数

        public bool no_battle;

        /// <summary>
        /// When set, CanMove allows any in-grid step regardless of walls, and the hazard and event
        /// queries report false. IsBossRoom, IsGate, IsHeal and IsHealSpot still read their flags.
        /// </summary>
        public bool free_move;

        public bool map_view;

        /// <summary>
        /// World-space width of one cell. Initialize replaces the 0.4 default with
        /// InitParam.unit_len before any position or offset is computed.
        /// </summary>
        private float unit_len = 0.4f;

        // 生成ダンジョン情報
        private MapUnit[] map;
        /// <summary>
        /// Grid width and height. The cell index is y * size_x + x, so map and mappingData each
        /// hold size_x * size_y entries in row-major order.
        /// </summary>
        private int size_x;
        private int size_y;
        /// <summary>
        /// Base seed for RandomPattern and SetAdditionalModel. Adding the cell index gives each
        /// cell its own Random sequence, which repeats on every load.
        /// </summary>
        private int rand_seed = 2929;

        /// <summary>
        /// Minimap builder passed to Initialize. Its add methods return GameObjects, which this
        /// class names where needed and registers per cell in mappingData.
        /// </summary>
        private View view;

        // ゲスト情報
        private bool avoid_dark;

        /// <summary>
        /// Passed to MapObj.LoadDevilModel when a raid model is created without the appear effect.
        /// </summary>
        private int gk_id;

        /// <summary>
        /// Makes CreateRaid call LoadDevilModelDebug instead of LoadDevilModel.
        /// </summary>
        private bool is_debug;

        /// <summary>
        /// Per-cell lists of minimap objects, indexed like map. AppendMappingData adds and hides
        /// entries, and MappingDataSet shows a whole cell's list when it is revealed.
        /// </summary>
        private MappingData[] mappingData;

        // ボスを足で見つける範囲
        private const int OPEN_RANGE = 2;

        // define flag
        [Flags]
        public enum MapUnitFlag : long
        {
            /// <summary>
            /// Bit layout of a cell's flags, stored as long so that bits 34 to 48 fit. Members
            /// below bit 31 use int shifts and the rest use 1L. Values combine freely, and HasFlag
            /// on a combined value needs every one of its bits.
            /// </summary>
            None = 0,

            // Door
            DNorthBit = (1 << 0),
            /// <summary>
            /// Door bits. Initialize places door models only for East and South, and CanMove reads
            /// only those two, so a door between two cells is stored on the western or upper one.
            /// The Door components go to doorCtrl[0] for East and doorCtrl[1] for South.
            /// </summary>
            DEastBit = (1 << 1),
            DSouthBit = (1 << 2),
            DWestBit = (1 << 3),
            /// <summary>
            /// Shorthand combinations. DES is both the East and South door bits; WES is both the
            /// East and South wall bits.
            /// </summary>
            DE = DEastBit,
            DS = DSouthBit,
            DES = DEastBit | DSouthBit,

            // Wall
            WNorthBit = (1 << 4),
            /// <summary>
            /// Wall bits. East and South walls are drawn for every cell and block CanMove in both
            /// directions across that edge. West and North walls are drawn only in column 0 and row
            /// 0. CanMove does not read them, since its bounds check already stops moves off the
            /// grid.
            /// </summary>
            WEastBit = (1 << 5),
            WSouthBit = (1 << 6),
            WWestBit = (1 << 7),
            WN = WNorthBit,
            WW = WWestBit,
            WE = WEastBit,
            WS = WSouthBit,
            WES = WEastBit | WSouthBit,

            // Pillar
            PillarNE = (1 << 8),
            /// <summary>
            /// Pillar bits name a corner of the cell. Initialize places a SE pillar for any cell,
            /// NE only in row 0 away from column 0, SW only in column 0 away from row 0, and NW
            /// only at cell (0, 0).
            /// </summary>
            PillarSE = (1 << 9),
            PillarSW = (1 << 10),
            PillarNW = (1 << 11),

            // 空白を埋めるために使用する床
            NormalFloor = (1 << 19),

            // 光源
            LightSet = (1 << 18),

            // ゴール
            BossRoom = (1L << 35),
            // 階段
            Stairs = (1L << 36),

            // Item
            Item = (1L << 37),

            // レイドボス
            RaidBoss = (1L << 38),

            // 足跡
            FootPrint = (1 << 20),

            // ラストのゴール
            LastGoal = (1L << 48),

            // Damage
            DamageZone_0 = (1 << 12),
            /// <summary>
            /// Three damage levels. MapUnit.isDamage is true when any one of them is set, whereas
            /// passing DamageZone_Any to HasFlag would require all three bits.
            /// </summary>
            DamageZone_1 = (1 << 13),
            DamageZone_2 = (1 << 14),
            DamageZone_Any = (DamageZone_0 | DamageZone_1 | DamageZone_2),

            // DarkZone
            DarkZone = (1 << 15),

            // WarpZone
            WarpZone = (1 << 16),

            // RotateZone
            RotateZone = (1 << 17),


            // Battle
            Battle = (1L << 34),

            // Treasure
            Treasure = (1L << 37),

            // Social Battle
            SocialBattle = (1L << 39),

            // Drop
            Drop = (1L << 41),

            // 瓢箪
            HealSpot = (1L << 40),

            // ソーシャル箱
            SocialBox = (1L << 42),

            // ソーシャルトラップ
            SocialTrap = (1L << 43),

            // ドラマ
            Drama = (1L << 44),

            // ゴールの部屋だよということを通知するために入っておく
            InsideRoom = (1L << 45),

            // NewTrap
            NewTrap = (1L << 46),

            // CancelTrap
            CancelTrap = (1L << 47),

            // DungeonEvent_Any
            DungeonEvent_Any = (Treasure | HealSpot | Drop),
        };

        // 座標に建物フラグがあるか調べる
        public static bool HasFlag(MapUnitFlag f, MapUnitFlag b)
        {
            // True only when every bit of b is also set in f. For b equal to None it is always
            // true, because the masked value equals zero.
            return ((f & b) == b);
        }

        // Mapデータへの追加を行う
        private void AppendMappingData(int x, int y, GameObject gob)
        {
            // Coordinates outside the grid are dropped without error. This lets callers register a
            // wall or door for the neighbouring cell across the border without checking, for
            // example x + 1 on the last column.
            if (x < 0 || size_x <= x)
            {
                return;
            }
            if (y < 0 || size_y <= y)
            {
                return;
            }

            // The object is hidden as soon as it is registered. A cell's minimap objects therefore
            // stay invisible until MappingDataSet reveals that cell, and an earlier reveal does
            // not cover objects added afterwards.
            int pos = GetMapPosInt(x, y);
            mappingData[pos].objs.Add(gob);
            gob.SetActive(false);
        }

        // Mapデータへの表示、非表示の切り替え
        private void MappingDataSet(int id, bool flag)
        {
            // Activates every minimap object recorded for map index id, which must lie in
            // 0..size_x*size_y-1. Nothing in this class deactivates them again, so a revealed cell
            // stays shown.
            foreach (GameObject item in mappingData[id].objs)
            {
                item.SetActive(true); 
            }
        }

        // ボス部屋、階段部屋の周囲を見つけたときの挙動
        private void RevealBossRoom(int x, int y)
        {
            // Shows only the minimap objects registered for this one cell so far. Anything
            // appended to the cell later starts hidden again.
            int pos = GetMapPosInt(x, y);
            MappingDataSet(pos, true);
        }

        // ボス部屋、階段部屋の周囲が見つかっていないか判定
        public bool NeedOpenAroundBossRoom(int open_range = OPEN_RANGE)
        {
            // Returns true if any cell in the square from CheckOpenRange lacks FootPrint. The
            // loops still run over the whole square after a hit. Example: range 2 around (3, 2) on
            // a 10x10 map checks x 1..5 and y 0..4.
            bool needOpen = false;

            int start_x;
            int start_y;
            int end_x;
            int end_y;
            this.CheckOpenRange(open_range, out start_x, out start_y, out end_x, out end_y);

            for (int y = start_y; y <= end_y; y++)
            {
                for (int x = start_x; x <= end_x; x++)
                {
                    // GetMapUnit searches map linearly. The clipped range keeps x and y inside the
                    // grid, so a cell is found for each position.
                    MapUnit mu = this.GetMapUnit(x, y);
                    if (!mu.HasFlag(MapUnitFlag.FootPrint))
                    {
                        needOpen = true;
                    }
                }
            }

            return needOpen;
        }


        // ボス部屋、階段部屋の周囲を見つける
        public void OpenAroundBossRoom(List<int> steps, int open_range = OPEN_RANGE)
        {
            // Marks every cell of the square visited and appends each index to steps, including
            // cells that were already visited, so steps can receive indices the caller has seen
            // before. SetFootPrint builds hazard overlays only for cells not yet visited.
            int start_x;
            int start_y;
            int end_x;
            int end_y;
            this.CheckOpenRange(open_range, out start_x, out start_y, out end_x, out end_y);

            for (int y = start_y; y <= end_y; y++)
            {
                for (int x = start_x; x <= end_x; x++)
                {
                    int pos = this.GetMapPosInt(x, y);

                    steps.Add(pos);

                    this.SetFootPrint(x, y);
                }
            }
        }

        // ボス部屋、階段部屋の周囲を取得する
        private void CheckOpenRange(int open_range, out int start_x, out int start_y, out int end_x, out int end_y)
        {
            // 部屋からの走査位置を決める
            int dx = 0, dy = 0;
            // Centres the square on the first BossRoom or Stairs cell in row-major order. If the
            // map has neither, dx and dy stay 0 and the square is taken around cell (0, 0).
            for (int ix = 0; ix < map.Length; ix++)
            {
                if (map[ix].HasFlag(MapUnitFlag.BossRoom) || map[ix].HasFlag(MapUnitFlag.Stairs))
                {
                    // Converts the index back to coordinates. Example: index 23 with size_x 10
                    // gives dx 3, dy 2.
                    dx = ix % size_x;
                    dy = ix / size_x;
                    break;
                }
            }

            // 探索を開始する座標を算出
            start_x = dx - open_range;
            // The square is clamped to the grid, so it shrinks near an edge. With range 2 around
            // (0, 0) it covers only x 0..2 and y 0..2, nine cells instead of twenty-five.
            if (start_x < 0)
            {
                start_x = 0;
            }
            start_y = dy - open_range;
            if (start_y < 0)
            {
                start_y = 0;
            }

            // 探索を終了する座標を算出
            end_x = dx + open_range;
            // The end bounds are clamped to the last column and row. With range 2 around (9, 9) on
            // a 10x10 map the square runs x 7..9, y 7..9.
            if (size_x <= end_x)
            {
                end_x = size_x - 1;
            }
            end_y = dy + open_range;
            if (size_y <= end_y)
            {
                end_y = size_y - 1;
            }
        }

        // カリング領域
        public void CullingCheck(int pl_x, int pl_y)
        {
            // Reads the quality from the Context singleton: High gives 7, Normal or an unlisted
            // level 5, Low 5, Lowest 4. The order of the case labels does not matter, because the
            // switch matches by value.
            int culling_len = 0;

            var graphics = TALVORA.Common.Singleton<Context>.Instance.GraphicsQuality;
            switch(graphics)
            {
                case Peltevex.Utility.ShaderSet.GraphicsQualityLevel.High:
                    culling_len = CULLING_LEN_HIGH;
                    break;
                case Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Normal:
                default:
                    culling_len = CULLING_LEN_MID;
                    break;
                case Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Low:
                    culling_len = CULLING_LEN_LOW;
                    break;
                case Peltevex.Utility.ShaderSet.GraphicsQualityLevel.Lowest:
                    culling_len = CULLING_LEN_LOWEST;
                    break;
            }

            // Every cell is checked on each call. A MapUnit calls SetActive only when its culled
            // state flips, so repeating a call with the same player position changes nothing.
            foreach (MapUnit mu in map)
            {
                mu.CullingCheck(pl_x, pl_y, culling_len);
            }
        }

        // 足跡設定
        public void SetFootPrint(int x, int y)
        {
            // On a cell's first visit this builds its hazard overlays, reveals its minimap objects
            // and sets FootPrint. The overlays are built before the reveal so that the markers
            // SpFloorMdl just registered, which AppendMappingData hid, are shown as well.
            int pos = GetMapPosInt(x, y);
            if (!map[pos].HasFlag(MapUnitFlag.FootPrint))
            {
                //見つけたフロアに汚れ床を設置する
                SpFloorMdl(x, y);
                MappingDataSet(pos, true);
                map[pos].flag |= MapUnitFlag.FootPrint;
            }
            // The Path component on this same GameObject is told the cell is reached on every
            // call, whether or not the cell was visited before. That component must be present.
            Path Iroad = base.GetComponent<Path>();
            Iroad.SetReachFlag(pos, true);
        }

        // 汚れた床の設置
        private void SpFloorMdl(int x, int y)
        {
            // Builds the same overlays Initialize builds for cells already visited at load: one
            // scene model plus one minimap marker per hazard present. Damage, dark and rotate can
            // all apply to one cell.
            MapUnit mu = GetMapUnit(x, y);
            Vector3 pos = GetPos(x, y);

            // ダメージ床
            if (mu.isDamage())
            {
                GameObject gob = Instantiate(damageMdl, pos, Quaternion.identity);
                gob.transform.SetParent(transform);
                AppendMappingData(mu.x, mu.y, view.addDamage(pos));
                mu.AddObj(gob);
            }

            // 闇ゾーン
            if (mu.HasFlag(MapUnitFlag.DarkZone))
            {
                // With avoid_dark the dark overlay model is left out of the scene, but the minimap
                // still gets its dark marker.
                if (this.avoid_dark == false)
                {
                    GameObject gob = Instantiate(darkMdl, pos, Quaternion.identity);
                    gob.transform.SetParent(transform);
                    mu.AddObj(gob);
                }
                AppendMappingData(mu.x, mu.y, view.addDark(pos));
            }

            // 回転ゾーン
            if (mu.HasFlag(MapUnitFlag.RotateZone))
            {
                GameObject gob = Instantiate(rotMdl, pos, Quaternion.identity);
                gob.transform.SetParent(transform);
                AppendMappingData(mu.x, mu.y, view.addRot(pos));
                mu.AddObj(gob);
            }
        }

        // 乱数でパターンを決める
        private int RandomPattern(int pos, int max)
        {
            // A fresh System.Random seeded with rand_seed + pos returns the same first value for a
            // cell on every call and every load, in the range 0..max-1. Draws for different arrays
            // on the same cell share that seed, so arrays of equal length get the same index.
            // Next(0) returns 0, so the array being indexed must not be empty.
            System.Random r = new System.Random(this.rand_seed + pos);
            return r.Next(max);
        }

        // 通路がまっすぐのときは光源方向も限定する
        private bool IsStraightPass(MapUnit mu, out Quaternion rot)
        {
            int x = mu.x;
            int y = mu.y;
            // vert is true when moves to y-1 and y+1 are both blocked, and horz when moves to x-1
            // and x+1 both are; the border counts as blocked because CanMove refuses targets
            // outside the grid. Example: a cell open only east and west gives vert true and horz
            // false, so it counts as straight with a 90-degree Y rotation. A cell closed on three
            // sides also counts as straight.
            bool vert = !this.CanMove(x, y, x, y - 1) && !this.CanMove(x, y, x, y + 1);
            bool horz = !this.CanMove(x, y, x - 1, y) && !this.CanMove(x, y, x + 1, y);
            if (horz)
            {
                rot = Quaternion.identity;
            }
            else
            {
                rot = Quaternion.Euler(0.0f, 90.0f, 0.0f); // Z
            }

            return vert || horz;
        }

        // 床の設置
        private void SetFloorModel(MapUnit mu, Vector3 pos)
        {
            // Room cells always take floorMdl. Outside rooms, a straight corridor takes pathMdl
            // and any other cell takes cornerMdl. The rotation from IsStraightPass is applied to
            // whichever prefab is chosen, room floors included.
            GameObject gob = null;
            Quaternion rot = Quaternion.identity;

            int pos2 = GetMapPosInt(mu.x, mu.y);
            bool inRoom = mu.HasFlag(MapUnitFlag.InsideRoom);
            bool pathStraight = IsStraightPass(mu, out rot);
            if (inRoom)
            {
                int rand = RandomPattern(pos2, floorMdl.Length);
                gob = this.floorMdl[rand];
            }
            else if (pathStraight)
            {
                int rand = RandomPattern(pos2, pathMdl.Length);
                gob = this.pathMdl[rand];
            }
            else
            {
                int rand = RandomPattern(pos2, cornerMdl.Length);
                gob = this.cornerMdl[rand];
            }

            // Prefabから3Dモデルをステージに配置する
            gob = Instantiate(gob, pos, rot);
            gob.transform.SetParent(transform);
            mu.AddObj(gob);
        }

        // 床追加モデルの設置
        private void SetAdditionalModel(MapUnit mu, Vector3 pos)
        {
            // Chooses at most one decoration set and places its prefab only when the seeded chance
            // test passes. Because every draw uses rand_seed plus this cell's index, both the
            // chosen prefab and whether anything appears are the same on every load.
            int pos2 = GetMapPosInt(mu.x, mu.y);
            GameObject gob = null;
            var rot = Quaternion.Euler(0.0f, 90.0f * new System.Random(this.rand_seed + pos2).Next(4), 0.0f);
            float perRate = 0.0f;
            bool inRoom = mu.HasFlag(MapUnitFlag.InsideRoom);
            bool pathStraight = IsStraightPass(mu, out rot);
            // A door on any of this cell's four sides makes the door decorations eligible.
            bool door = (mu.HasFlag(MapUnitFlag.DEastBit) ||
                mu.HasFlag(MapUnitFlag.DSouthBit) ||
                mu.HasFlag(MapUnitFlag.DWestBit) ||
                mu.HasFlag(MapUnitFlag.DNorthBit));
            // A set with a null or empty obj array is skipped. A room cell can therefore fall
            // through to door, path or corner decorations.
            if (inRoom && roomAdd.obj != null && 0 < roomAdd.obj.Length)
            {
                int rand = RandomPattern(pos2, roomAdd.obj.Length);
                gob = this.roomAdd.obj[rand];
                perRate = this.roomAdd.per;
            }
            else if (door && doorAdd.obj != null && 0 < doorAdd.obj.Length)
            {
                int rand = RandomPattern(pos2, doorAdd.obj.Length);
                gob = this.doorAdd.obj[rand];
                perRate = this.doorAdd.per;
            }
            else if (pathStraight && pathAdd.obj != null && 0 < pathAdd.obj.Length)
            {
                int rand = RandomPattern(pos2, pathAdd.obj.Length);
                gob = this.pathAdd.obj[rand];
                perRate = this.pathAdd.per;
            }
            else if (cornerAdd.obj != null && 0 < cornerAdd.obj.Length)
            {
                int rand = RandomPattern(pos2, cornerAdd.obj.Length);
                gob = this.cornerAdd.obj[rand];
                perRate = this.cornerAdd.per;
            }

            // A second Random with the same seed supplies NextDouble in [0, 1). A per of 0 never
            // places a decoration and a per of 1 always does; with 0.25, about a quarter of cells
            // of that kind get one.
            if (null != gob && (float)new System.Random(this.rand_seed + pos2).NextDouble() < perRate)
            {
                gob = Instantiate(gob, pos, rot);
                gob.transform.SetParent(transform);
                mu.AddObj(gob);
            }
        }

        //   壁モデル配置
        private void SetWallModel(MapUnit mu, MapUnitFlag flag, Vector3 pos, Quaternion rot)
        {
            // The prefab depends on which sides of the wall are room cells. Both are rooms:
            // roomWallDoubleMdl. Only this cell: roomWallSingleMdl. Only the neighbour:
            // roomWallSingleMdl turned 180 degrees. Neither: wallMdl.
            GameObject gob = null;

            int x = mu.x, y = mu.y;
            MapUnit neighborMU = null;
            // Finds the cell on the far side of the wall. GetMapUnit returns null past the border,
            // and a null neighbour counts as not being in a room.
            switch (flag)
            {
                case MapUnitFlag.WNorthBit:
                    {
                        neighborMU = GetMapUnit(x, y - 1);
                        break;
                    }
                case MapUnitFlag.WEastBit:
                    {
                        neighborMU = GetMapUnit(x + 1, y);
                        break;
                    }
                case MapUnitFlag.WSouthBit:
                    {
                        neighborMU = GetMapUnit(x, y + 1);
                        break;
                    }
                case MapUnitFlag.WWestBit:
                    {
                        neighborMU = GetMapUnit(x - 1, y);
                        break;
                    }
            }

            int pos2 = GetMapPosInt(x, y);
            bool inRoom = mu.HasFlag(MapUnitFlag.InsideRoom);
            bool neighborInRoom = false;
            bool rotOp = false;
            if (null != neighborMU)
            {
                neighborInRoom = neighborMU.HasFlag(MapUnitFlag.InsideRoom);
            }

            if (inRoom)
            {
                if (neighborInRoom)
                {
                    int rand = RandomPattern(pos2, roomWallDoubleMdl.Length);
                    gob = this.roomWallDoubleMdl[rand];
                }
                else
                {
                    int rand = RandomPattern(pos2, roomWallSingleMdl.Length);
                    gob = this.roomWallSingleMdl[rand];
                }
            }
            else
            {
                if (neighborInRoom)
                {
                    int rand = RandomPattern(pos2, roomWallSingleMdl.Length);
                    gob = this.roomWallSingleMdl[rand];
                    rotOp = true;
                }
                else
                {
                    int rand = RandomPattern(pos2, wallMdl.Length);
                    gob = this.wallMdl[rand];
                }
            }
            // The rotation is rebuilt from the side: North 0, East 90, South 180 and West -90
            // degrees about Y. Each is turned a further 180 degrees when only the neighbour is a
            // room.
            rot = Quaternion.identity;
            switch (flag)
            {
                case MapUnitFlag.WNorthBit:
                    {
                        rot = Quaternion.Euler(0.0f, rotOp ? 180.0f : 0.0f, 0.0f);
                        break;
                    }
                case MapUnitFlag.WEastBit:
                    {
                        rot = Quaternion.Euler(0.0f, rotOp ? -90.0f : 90.0f, 0.0f);
                        break;
                    }
                case MapUnitFlag.WSouthBit:
                    {
                        rot = Quaternion.Euler(0.0f, rotOp ? 0.0f : 180.0f, 0.0f);
                        break;
                    }
                case MapUnitFlag.WWestBit:
                    {
                        rot = Quaternion.Euler(0.0f, rotOp ? 90.0f : -90.0f, 0.0f);
                        break;
                    }
            }

            gob = Instantiate(gob, pos, rot);
            gob.transform.SetParent(transform);
            mu.AddObj(gob);
        }

        // ソーシャルバトルのモブ名
        private string TombName(int pos, SCSocialBattleSymbol[] bat_sym)
        {
            // Returns the name of the devil on the social battle symbol whose pos equals this map
            // index. Only the first matching symbol is used. A null array, no match, or a devil_id
            // that Context.FindDevil does not resolve all give an empty string.
            if (null == bat_sym)
            {
                return string.Empty;
            }
            SCSocialBattleSymbol findSym = Array.Find<SCSocialBattleSymbol>(
                bat_sym,
                delegate(Http.Dungeon.SCSocialBattleSymbol T)
                {
                    return (T.pos == pos);
                });
            if (null != findSym)
            {
                Http.Devil.SCBD devil = Context.FindDevil(findSym.devil_id);
                if (null == devil)
                {
                    return string.Empty;
                }
                else
                {
                    return devil.name;
                }
            }
            return string.Empty;
        }

        // 初期化
        public void Initialize(InitParam param, View vw)
        {
            // view is stored first because SpFloorMdl and the Create helpers, reached from here
            // and later, register minimap objects through this field.
            view = vw;

            // unit_len is taken before the offset below and before any GetPos call, because both
            // scale by it. The offset moves the stage left by half the grid's width and forward by
            // half its depth; with unit_len 0.4 and a 10x10 grid it is (-2, 0, 2).
            unit_len = param.unit_len;    // 反映後のユニット幅取得

            // 表示位置を調整する
            base.transform.localPosition = new Vector3(-unit_len * param.size_x / 2.0f,
                0.0f,
                unit_len * param.size_y / 2.0f);

            // Cells are built row-major with x = ix % size_x and y = ix / size_x, matching
            // GetMapPosInt. param.unitFlag must hold at least size_x * size_y entries. Example:
            // size_x 6 and ix 14 give cell (2, 2).
            MapUnit[] mu = new MapUnit[param.size_x * param.size_y];
            for (int ix = 0; ix < mu.Length; ++ix)
            {
                int x = ix % param.size_x;
                int y = ix / param.size_x;

                mu[ix] = new MapUnit(x, y, (MapUnitFlag)param.unitFlag[ix]);
            }
            this.map = mu;
            this.size_x = param.size_x;
            this.size_y = param.size_y;

            this.avoid_dark = param.avoid_dark;

            this.gk_id = param.gk_id;
            this.is_debug = param.is_debug;

            // One empty MappingData is created per cell before any placement, so every later
            // AppendMappingData has a list to add to.
            this.mappingData = new MappingData[this.size_x * this.size_y];
            for (int ix = 0; ix < this.mappingData.Length; ++ix)
            {
                this.mappingData[ix] = new MappingData();
            }

            // 配布された地形データを走査し、3Dモデルをロードします
            foreach (MapUnit mu1 in mu)
            {
                // 座標取得
                int pos = GetMapPosInt(mu1.x, mu1.y);
                // pos is the row-major index and pos2 the world position of the cell centre from
                // GetPos.
                Vector3 pos2 = GetPos(mu1.x, mu1.y);
                GameObject gob = null;

                // 穴蔵の各ユニットが存在することが伝達されれば
                if (mu1.HasFlag(MapUnitFlag.NormalFloor))
                {
                    // Only NormalFloor cells get a floor model, an optional decoration and a
                    // minimap floor tile.
                    SetFloorModel(mu1, pos2);
                    SetAdditionalModel(mu1, pos2);
                    var floor = vw.addFloor(pos2);
                    this.AppendMappingData(mu1.x, mu1.y, floor);
                }

                // 足跡フラグが立っている時
                if (mu1.HasFlag(MapUnitFlag.FootPrint))
                {
                    // ダメージ床
                    if (mu1.isDamage())
                    {
                        // Cells already visited at load get their hazard overlays here, the same
                        // way SpFloorMdl builds them on a first visit. These two code paths
                        // produce matching results only if they are changed together.
                        gob = Instantiate(damageMdl, pos2, Quaternion.identity);
                        gob.transform.SetParent(transform);
                        var obj = vw.addDamage(pos2);
                        this.AppendMappingData(mu1.x, mu1.y, obj);
                        mu1.AddObj(gob);
                    }

                    // 闇ゾーン
                    if (mu1.HasFlag(MapUnitFlag.DarkZone))
                    {
                        if (this.avoid_dark == false)
                        {
                            gob = Instantiate(darkMdl, pos2, Quaternion.identity);
                            gob.transform.SetParent(transform);
                            mu1.AddObj(gob);
                        }
                        var obj = vw.addDark(pos2);
                        this.AppendMappingData(mu1.x, mu1.y, obj);
                    }

                    // 回転ゾーン
                    if (mu1.HasFlag(MapUnitFlag.RotateZone))
                    {
                        gob = Instantiate(rotMdl, pos2, Quaternion.identity);
                        gob.transform.SetParent(transform);
                        var obj = vw.addRot(pos2);
                        this.AppendMappingData(mu1.x, mu1.y, obj);
                        mu1.AddObj(gob);
                    }
                }

                // ボス部屋
                if (mu1.HasFlag(MapUnitFlag.BossRoom))
                {

                    // BossRoom and Stairs cells reveal their own minimap objects at once, even
                    // when unvisited. Objects registered to the cell later in this loop, such as
                    // its walls and doors, start hidden, which is why the final pass reveals
                    // BossRoom cells again.
                    var goal = vw.addBossRoom(pos2);
                    this.AppendMappingData(mu1.x, mu1.y, goal);
                    this.RevealBossRoom(mu1.x, mu1.y);
                }

                // 階段
                if (mu1.HasFlag(MapUnitFlag.Stairs))
                {

                    var stairs = vw.addStairs(pos2);
                    this.AppendMappingData(mu1.x, mu1.y, stairs);
                    this.RevealBossRoom(mu1.x, mu1.y);
                }

                // ソーシャルバトル
                if (mu1.HasFlag(MapUnitFlag.SocialBattle))
                {
                    // Event cells present at load are created with appear false, so their models
                    // start in the Stay state. A SocialBattle takes the devil name for this index
                    // from bat_sym.
                    int map_pos = GetMapPosInt(mu1.x, mu1.y);
                    this.CreateSoul(map_pos, false, this.TombName(map_pos, param.bat_sym));
                }

                // レイドボス
                if (mu1.HasFlag(MapUnitFlag.RaidBoss))
                {
                    int map_pos = GetMapPosInt(mu1.x, mu1.y);
                    this.CreateRaid(map_pos, false);
                }

                // 宝箱
                if (mu1.HasFlag(MapUnitFlag.SocialBox))
                {
                    int map_pos = GetMapPosInt(mu1.x, mu1.y);
                    this.CreateSocialBox(map_pos, false);
                }

                // ソーシャルトラップ
                if (mu1.HasFlag(MapUnitFlag.SocialTrap))
                {
                    int map_pos = GetMapPosInt(mu1.x, mu1.y);
                    this.CreateTrap(map_pos);
                }

                // 飯屋
                if (mu1.HasFlag(MapUnitFlag.HealSpot))
                {
                    int map_pos = GetMapPosInt(mu1.x, mu1.y);
                    // heal_used is one value for the whole floor. When it is true, every heal spot
                    // starts with the used marker.
                    this.CreateHeal(map_pos, param.heal_used);
                }

                // ドロップ
                if (mu1.HasFlag(MapUnitFlag.Drop))
                {
                    int map_pos = GetMapPosInt(mu1.x, mu1.y);
                    // Drops get a scene model only and no minimap entry.
                    this.CreateDrop(map_pos);
                }

                // NewTrap
                if (mu1.HasFlag(MapUnitFlag.NewTrap))
                {
                    int map_pos = GetMapPosInt(mu1.x, mu1.y);
                    this.CreateNewTrap(map_pos);
                }

                // CancelTrap
                if (mu1.HasFlag(MapUnitFlag.CancelTrap))
                {
                    int map_pos = GetMapPosInt(mu1.x, mu1.y);
                    this.CreateCancelTrap(map_pos);
                }


                // 光源生成 (ダンジョン生成アルゴリズムで光源フォルダをマークします))
                if (mu1.HasFlag(MapUnitFlag.LightSet))
                {
                    // Lights are skipped when lightMdl is empty. The variant comes from
                    // UnityEngine.Random, so unlike floors and walls it can differ between loads,
                    // and the light sits 0.2 above the cell centre.
                    if (lightMdl.Length > 0)
                    {
                        // 生成される光源の中からランダムに1つ取得
                        int rand = UnityEngine.Random.Range(0, lightMdl.Length);

                        Vector3 lightPos = pos2;
                        lightPos.y += 0.2f;

                        // Prefab から 3次元モデル を すてえじに 配置
                        gob = Instantiate(lightMdl[rand], lightPos, Quaternion.identity);

                        // 親を自分自身に指定
                        gob.transform.SetParent(transform);

                        mu1.AddObj(gob);
                    }
                }

                // 階段設置
                if (mu1.HasFlag(MapUnitFlag.Stairs))
                {
                    // The gate turns toward the first open side found. North or south open gives
                    // no rotation, east open gives 90 degrees about Y, and the remaining case
                    // (west open or all sides closed) also gives 90 degrees.
                    Quaternion stairRot = Quaternion.identity;
                    int x = mu1.x, y = mu1.y;
                    if (CanMove(x, y, x, y - 1))
                    {
                        stairRot = Quaternion.identity;
                    }
                    else if (CanMove(x, y, x + 1, y))
                    {
                        stairRot = Quaternion.Euler(0.0f, 90.0f, 0.0f); // Z
                    }
                    else if (CanMove(x, y, x, y + 1))
                    {
                        stairRot = Quaternion.identity;
                    }
                    else
                    {
                        stairRot = Quaternion.Euler(0.0f, 90.0f, 0.0f);
                    }

                    Vector3 gatePos = pos2;
                    gatePos.y += 0.2f;

                    // Prefab から 3次元モデル を すてえじに 配置
                    gob = Instantiate(gateMdl, gatePos, stairRot);

                    // 親を自分自身に指定
                    gob.transform.SetParent(transform);

                    mu1.AddObj(gob);
                }

                // EAST
                Vector3 p = pos2 + new Vector3(unit_len / 2, 0.0f, 0.0f);
                // Each edge is built from the cell to its west or north: east and south edges for
                // every cell, the west edge only in column 0 and the north edge only in row 0, so
                // a shared edge gets a single model. Edge objects sit half a cell from the centre,
                // e.g. 0.2 along x for the east edge when unit_len is 0.4.
                var rot = Quaternion.Euler(0.0f, 90.0f, 0.0f);  // Z

                // 壁
                if (mu1.HasFlag(MapUnitFlag.WEastBit))
                {
                    // The wall's minimap object is registered to both cells it separates, so
                    // revealing either cell shows it. On the last column the x + 1 entry is
                    // dropped by AppendMappingData.
                    SetWallModel(mu1, MapUnitFlag.WEastBit, p, rot);
                    var wall = vw.addWall(p, rot);
                    this.AppendMappingData(mu1.x, mu1.y, wall);
                    this.AppendMappingData((mu1.x + 1), mu1.y, wall);
                }

                // 扉
                if (mu1.HasFlag(MapUnitFlag.DEastBit))
                {
                    // ドアは種類が存在するので、その中からランダムに1つ選出
                    int rand = UnityEngine.Random.Range(0, this.doorMdl.Length);

                    // Prefab から 3次元モデル を すてえじに 配置
                    gob = Instantiate(this.doorMdl[rand], p, rot);

                    // 親を自分自身に指定
                    gob.transform.SetParent(transform);

                    // ドア制御位相モジュールを現在の単位データに伝送します
                    mu1.doorCtrl[0] = gob.GetComponent<Door>();
                    // The door style is drawn with UnityEngine.Random, so it can change between
                    // loads. The Door component saved in doorCtrl[0] is what CanMove returns for
                    // moves across this east edge in either direction.
                    mu1.AddObj(gob);



                    // Viewにドア設置を通知 & Mapデータを追加する
                    var obj = vw.addDoor(p, rot);
                    this.AppendMappingData(mu1.x, mu1.y, obj);
                    this.AppendMappingData((mu1.x + 1), mu1.y, obj);
                }

                // WEST
                p = pos2 + new Vector3(-unit_len / 2, 0.0f, 0.0f);
                rot = Quaternion.Euler(0.0f, -90.0f, 0.0f); // Z

                // Only column 0 builds a west wall; for any other cell that edge is the east wall
                // of the cell to the left. The minimap object goes to this cell only, since no
                // cell lies beyond.
                if (0 == mu1.x && mu1.HasFlag(MapUnitFlag.WWestBit))
                {
                    SetWallModel(mu1, MapUnitFlag.WWestBit, p, rot);

                    // Viewに壁設置を通知
                    var wall = vw.addWall(p, rot);
                    this.AppendMappingData(mu1.x, mu1.y, wall);
                }

                // SOUTH
                p = pos2 + new Vector3(0.0f, 0.0f, -unit_len / 2);
                rot = Quaternion.Euler(0.0f, 0.0f, 0.0f);

                // Mirrors the east edge along y. The minimap object goes to this cell and the one
                // below, and on the last row the y + 1 entry is dropped by AppendMappingData.
                if (mu1.HasFlag(MapUnitFlag.WSouthBit))
                {
                    SetWallModel(mu1, MapUnitFlag.WSouthBit, p, rot);

                    // Viewに壁設置を通知 & Mapデータを追加する
                    var wall = vw.addWall(p, rot);
                    this.AppendMappingData(mu1.x, mu1.y, wall);
                    this.AppendMappingData(mu1.x, (mu1.y + 1), wall);
                }

                if (mu1.HasFlag(MapUnitFlag.DSouthBit))
                {
                    // ドアは種類が存在するので、その中からランダムに1つ選出
                    int rand = UnityEngine.Random.Range(0, this.doorMdl.Length);

                    // Prefab から 3次元モデル を すてえじに 配置
                    gob = Instantiate(this.doorMdl[rand], p, rot);
                    // 親を自分自身に指定
                    gob.transform.SetParent(transform);
                    // ドア制御位相モジュールを現在の単位データに伝送します
                    mu1.doorCtrl[1] = gob.GetComponent<Door>();
                    // doorCtrl[1] holds the south door that CanMove returns for moves between this
                    // cell and the one below it.
                    mu1.AddObj(gob);

                    // Viewにドア設置を通知 & Mapデータを追加する
                    var obj = vw.addDoor(p, rot);
                    this.AppendMappingData(mu1.x, mu1.y, obj);
                    this.AppendMappingData(mu1.x, (mu1.y + 1), obj);
                }

                // NORTH
                p = pos2 + new Vector3(0.0f, 0.0f, unit_len / 2);
                rot = Quaternion.Euler(0.0f, 0.0f, 0.0f);

                // Only row 0 builds a north wall, registered to this cell alone; for other rows
                // that edge is the south wall of the cell above.
                if (mu1.y == 0 && mu1.HasFlag(MapUnitFlag.WNorthBit))
                {
                    SetWallModel(mu1, MapUnitFlag.WNorthBit, p, rot);
                    // Viewに壁設置を通知
                    var wall = vw.addWall(p, rot);
                    this.AppendMappingData(mu1.x, mu1.y, wall);
                }

                //北西の柱
                if (0 == mu1.x && 0 == mu1.y)
                {
                    // This else-if chain considers at most one border corner per cell: NW at (0,
                    // 0), SW in column 0 below row 0, and NE in row 0 right of column 0. Interior
                    // cells only reach the SE check below.
                    if (mu1.HasFlag(MapUnitFlag.PillarNW))
                    {
                        p = pos2 + new Vector3(-unit_len / 2, 0.0f, unit_len / 2);
                        rot = Quaternion.identity;
                        // Pillars use the same seeded RandomPattern as the other models. A border
                        // cell's corner pillar and its SE pillar therefore get the same variant
                        // index.
                        int rand = RandomPattern(pos, pillarMdl.Length);
                        gob = this.pillarMdl[rand];
                        gob = Instantiate(gob, p, rot);
                        gob.transform.SetParent(transform);
                        mu1.AddObj(gob);
                    }
                }
                else if (0 == mu1.x)
                {
                    //南西の柱
                    if (mu1.HasFlag(MapUnitFlag.PillarSW))
                    {
                        p = pos2 + new Vector3(-unit_len / 2, 0.0f, -unit_len / 2);
                        rot = Quaternion.identity;
                        int rand = RandomPattern(pos, pillarMdl.Length);
                        gob = this.pillarMdl[rand];
                        gob = Instantiate(gob, p, rot);

                        gob.transform.SetParent(transform);
                        mu1.AddObj(gob);
                    }
                }
                else if (0 == mu1.y)
                {
                    //北東の柱
                    if (mu1.HasFlag(MapUnitFlag.PillarNE))
                    {
                        p = pos2 + new Vector3(unit_len / 2, 0.0f, unit_len / 2);
                        rot = Quaternion.identity;
                        int rand = RandomPattern(pos, pillarMdl.Length);
                        gob = this.pillarMdl[rand];
                        gob = Instantiate(gob, p, rot);
                        gob.transform.SetParent(transform);
                        mu1.AddObj(gob);

                    }
                }
                // 東南の柱
                if (mu1.HasFlag(MapUnitFlag.PillarSE))
                {
                    p = pos2 + new Vector3(unit_len / 2, 0.0f, -unit_len / 2);
                    rot = Quaternion.identity;
                    int rand = RandomPattern(pos, pillarMdl.Length);
                    gob = this.pillarMdl[rand];
                    gob = Instantiate(gob, p, rot);
                    gob.transform.SetParent(transform);
                    mu1.AddObj(gob);
                }
            }

            // Second pass, run after every object exists. Visited cells and BossRoom cells show
            // all their minimap objects, including the walls and doors registered after the
            // in-loop reveal. The start cell param.init_pos is shown even if it has no FootPrint.
            foreach (MapUnit mu1 in mu)
            {
                if (mu1.HasFlag(MapUnitFlag.FootPrint))
                {
                    MappingDataSet(GetMapPosInt(mu1.x, mu1.y), true);
                }
                if (mu1.HasFlag(MapUnitFlag.BossRoom))
                {
                    MappingDataSet(GetMapPosInt(mu1.x, mu1.y), true);
                }
            }
            MappingDataSet(param.init_pos, true);

            // A GraphicSetting on the same GameObject, if there is one, is applied last so that it
            // sees every model created above.
            GraphicSetting gs = base.GetComponent<GraphicSetting>();
            if (gs != null)
            {
                gs.Apply();
            }
        }

        // Eventオブジェクトの生成(モブ等)
        private GameObject CreateEventModel(Vector3 pos, int pos_num, GameObject prefab)
        {
            // Instantiates the prefab at the given position as a direct child of the stage. This
            // lets transform.Find locate it later by the name the caller assigns.
            GameObject gob = GameObject.Instantiate(prefab, pos, Quaternion.identity) as GameObject;
            gob.transform.SetParent(this.transform);

            return gob;
        }

        // イベントオブジェクトの削除
        private void DestroyEventObj(string gob_name, int pos_num)
        {
            // これで指定した名前のオブジェクトを取得できるぽ
            Transform gob = base.transform.Find(gob_name);
            // transform.Find searches only the stage's direct children, and a missing child is
            // skipped. Then the first minimap entry with the same name is destroyed and removed.
            // The loop stops at that match, so the index shift caused by RemoveAt never affects
            // it.
            if (null != gob)
            {
                GameObject.Destroy(gob.gameObject);
            }

            for (int ix = 0; ix < this.mappingData[pos_num].objs.Count; ++ix)
            {
                GameObject o = this.mappingData[pos_num].objs[ix] as GameObject;
                if (o.name == gob_name)
                {
                    GameObject.Destroy(o);
                    this.mappingData[pos_num].objs.RemoveAt(ix);
                    break;
                }
            }
        }

        // ソウル生成
        private void CreateSoul(int pos_num, bool appear, string name)
        {
            // The scene model and its minimap marker share the name soul_<index>, e.g. soul_23.
            // DestroySoul, HideSoul, ShowSoulModel and GetSoulModel find the soul by that name.
            // Stay is called only when appear is false.
            var mu = this.map[pos_num];
            var gob = this.CreateEventModel(this.GetPos(mu.x, mu.y), pos_num, this.soulMdl);
            gob.name = "soul_" + pos_num.ToString();
            MapObj mo = gob.GetComponent<MapObj>();
            if (!appear)
            {
                mo.Stay();
            }
            mo.SetName(name);

            var soul = this.view.addSoul(this.GetPos(mu.x, mu.y));
            soul.name = "soul_" + pos_num.ToString();
            this.AppendMappingData(mu.x, mu.y, soul);
        }

        // ソウル削除
        private void DestroySoul(int pos_num)
        {
            // The soul model is told to Diappear rather than destroyed here, while its minimap
            // marker is destroyed and taken out of the cell's list. A soul_<index> child must
            // exist when this is called.
            string soul_name = "soul_" + pos_num.ToString();
            Transform gob = base.transform.Find(soul_name);
            MapObj mo = gob.GetComponent<MapObj>();
            mo.Diappear();

            for (int ix = 0; ix < this.mappingData[pos_num].objs.Count; ++ix)
            {
                var o = this.mappingData[pos_num].objs[ix] as GameObject;
                if (o.name == soul_name)
                {
                    GameObject.Destroy(o);
                    this.mappingData[pos_num].objs.RemoveAt(ix);
                    break;
                }
            }
        }

        // ソウルの描画の隠蔽
        private void HideSoul(int pos_num)
        {
            // Only the scene model is deactivated; the minimap marker keeps its state. A
            // soul_<index> child must exist.
            string soul_name = "soul_" + pos_num.ToString();
            Transform gob = base.transform.Find(soul_name);
            gob.gameObject.SetActive(false);
        }

        // ソウルの表示
        private void ShowSoulModel(int pos_num)
        {
            // Reactivates the scene model hidden by HideSoul; the minimap marker is not touched.
            string soul_name = "soul_" + pos_num.ToString();
            Transform gob = base.transform.Find(soul_name);
            gob.gameObject.SetActive(true);
        }

        public MapObj GetSoulModel(int pos_num)
        {
            // Returns the soul's MapObj. A soul_<index> child must exist for this lookup.
            string soul_name = "soul_" + pos_num.ToString();
            Transform gob = base.transform.Find(soul_name);
            return gob.GetComponent<MapObj>();
        }

        // レイドボス生成
        private void CreateRaid(int pos_num, bool appear)
        {
            // Without the appear effect, the raid model is set to Stay, loads its devil model and
            // is turned to face the first open side from GetOpenDirection, at the direction's
            // integer value times 90 degrees about Y. With the effect, none of that happens here
            // and only the model and marker are created.
            var mu = this.map[pos_num];
            var gob = this.CreateEventModel(this.GetPos(mu.x, mu.y), pos_num, raidMdl);
            gob.name = "raid_" + pos_num.ToString();
            if (!appear)
            {
                MapObj mo = gob.GetComponent<MapObj>();
                mo.Stay();

                // 悪魔を出力
                int x, y;
                this.GetMapPosXY(pos_num, out x, out y);
                Door door;
                bool inout;
                float rot = (int)GetOpenDirection(x, y, out door, out inout) * 90;
                Vector3 rot_vec = new Vector3(0, rot, 0);
                // In debug mode LoadDevilModelDebug is used, and gk_id is not passed.
                if (this.is_debug)
                {
                    mo.LoadDevilModelDebug(this.unit_len, rot_vec);
                }
                else
                {
                    mo.LoadDevilModel(this.gk_id, this.unit_len, rot_vec);
                }
                mo.transform.rotation = Quaternion.Euler(0.0f, rot, 0.0f);
            }

            var raid = this.view.addRaid(this.GetPos(mu.x, mu.y));
            raid.name = "raid_" + pos_num.ToString();
            this.AppendMappingData(mu.x, mu.y, raid);
        }

        // レイド削除
        private void DestroyRaid(int pos_num)
        {
            // Follows the same pattern as DestroySoul for raid_<index>: the model is told to
            // Diappear, and the minimap marker is destroyed and removed.
            string raid_name = "raid_" + pos_num.ToString();
            Transform gob = base.transform.Find(raid_name);
            MapObj mo = gob.GetComponent<MapObj>();
            mo.Diappear();

            for (int ix = 0; ix < this.mappingData[pos_num].objs.Count; ++ix)
            {
                var o = this.mappingData[pos_num].objs[ix] as GameObject;
                if (o.name == raid_name)
                {
                    GameObject.Destroy(o);
                    this.mappingData[pos_num].objs.RemoveAt(ix);
                    break;
                }
            }
        }

        // ビックリ箱用モデル
        public GameObject CreateSocialBoxModel()
        {
            // Returns an unparented box at the world origin with no name and no minimap entry. It
            // is separate from the per-cell boxes made by CreateSocialBox.
            GameObject gob = GameObject.Instantiate(boxMdl, Vector3.zero, Quaternion.identity);
            return gob;
        }

        // ソーシャルボックス(財宝)生成
        private void CreateSocialBox(int pos_num, bool appear)
        {
            // Unlike the raid, the box is always turned toward the first open side, whether or not
            // appear is set. Its MapObj is put into Stay only when appear is false.
            MapUnit mu = this.map[pos_num];

            Door door;
            bool inout;
            float rot = (int)GetOpenDirection(mu.x, mu.y, out door, out inout) * 90;

            var gob = this.CreateEventModel(this.GetPos(mu.x, mu.y), pos_num, this.boxMdl);
            gob.transform.Rotate(0.0f, rot, 0.0f);
            gob.name = "box_" + pos_num.ToString();
            if(!appear)
            {
                MapObj mo = gob.GetComponent<MapObj>();
                mo.Stay();
            }

            var box = this.view.addBox(this.GetPos(mu.x, mu.y));
            box.name = "box_" + pos_num.ToString();
            this.AppendMappingData(mu.x, mu.y, box);
        }

        // ソーシャルボックス(財宝)削除
        private void DestroySocialBox(int pos_num)
        {
            string box_name = "box_" + pos_num.ToString();
            Transform gob = base.transform.Find(box_name);
            MapObj mo = gob.GetComponent<MapObj>();
            mo.Diappear();

            for (int ix = 0; ix < this.mappingData[pos_num].objs.Count; ++ix)
            {
                var o = this.mappingData[pos_num].objs[ix] as GameObject;
                if (o.name == box_name)
                {
                    GameObject.Destroy(o);
                    this.mappingData[pos_num].objs.RemoveAt(ix);
                    break;
                }
            }
        }

        // ソーシャルボックスの表示
        public MapObj ShowSocialBox(int map_pos)
        {
            // Shows the scene model of an existing box_<index> and returns its MapObj.
            return this.ShowSocialBoxModel(map_pos);
        }

        // ソーシャルボックスの描画の隠蔽
        public void HideSocialBox(int pos_num)
        {
            // Deactivates only the scene model of box_<index>, which must exist; the minimap
            // marker is left as it is.
            string box_name = "box_" + pos_num.ToString();
            Transform gob = base.transform.Find(box_name);
            gob.gameObject.SetActive(false);
        }

        // ソーシャルボックスMapObj取得
        public MapObj GetSocialBox(int pos_num)
        {
            // Returns null when no box_<index> child exists, unlike GetSoulModel.
            string box_name = "box_" + pos_num.ToString();
            Transform gob = base.transform.Find(box_name);
            if (null != gob)
            {
                return gob.GetComponent<MapObj>();
            }

            return null;
        }

        // ソーシャルボックスの表示
        public MapObj ShowSocialBoxModel(int pos_num)
        {
            // A box_<index> child must exist. It is reactivated and its MapObj is returned.
            string box_name = "box_" + pos_num.ToString();
            Transform gob = base.transform.Find(box_name);
            gob.gameObject.SetActive(true);
            return gob.GetComponent<MapObj>();
        }

        // ソーシャルボックス追加
        public void AppendSocialBox(int map_pos, bool appear_effect=true)
        {
            // Goes through MapUpdate so that the box is created from the flag difference. If
            // SocialBox is already set there is no difference, and nothing new is created.
            MapUnitFlag flag = map[map_pos].flag | MapUnitFlag.SocialBox;
            this.MapUpdate(map_pos, flag, null, appear_effect);
        }

        // ソーシャルボックス削除
        public void DeleteSocialBox(int map_pos)
        {
            // Clearing the bit makes MapUpdate destroy the box; on a cell without SocialBox
            // nothing changes.
            MapUnitFlag flag = map[map_pos].flag & ~MapUnitFlag.SocialBox;
            this.MapUpdate(map_pos, flag, null, true);
        }

        // ソーシャルトラップ生成
        private void CreateTrap(int pos_num)
        {
        }

        // ソーシャルトラップ削除
        private void DestroyTrap(int pos_num)
        {
            // Removes a trap_<index> child, if present, and the first minimap entry with that
            // name.
            this.DestroyEventObj("trap_" + pos_num.ToString(), pos_num);
        }

        // 飯屋モデル配置
        private void CreateHeal(int pos_num, bool used)
        {
            // Heal spots have no scene model here, only a minimap marker named heal_<index>, or
            // heal_used_<index> when already used.
            var mu = this.map[pos_num];
            if(!used)
            {
                var gob = this.view.addHeal(this.GetPos(mu.x, mu.y));
                gob.name = "heal_" + pos_num.ToString();
                this.AppendMappingData(mu.x, mu.y, gob);
            }
            else
            {
                var gob = this.view.addHealUsed(this.GetPos(mu.x, mu.y));
                gob.name = "heal_used_" + pos_num.ToString();
                this.AppendMappingData(mu.x, mu.y, gob);
            }
        }

        // 飯屋削除
        private void DestroyHeal(int pos_num)
        {
            // Replaces the heal marker with a used marker on the same cell. The new marker is
            // hidden by AppendMappingData until the cell is revealed again.
            this.DestroyEventObj("heal_" + pos_num.ToString(), pos_num);
            var mu = this.map[pos_num];
            var healUsed = this.view.addHealUsed(this.GetPos(mu.x, mu.y));
            healUsed.name = "heal_used_" + pos_num.ToString();
            this.AppendMappingData(mu.x, mu.y, healUsed);
        }

        // ドロップ生成
        private void CreateDrop(int pos_num)
        {
            // Creates the scene model only. Drops never get a minimap entry, here or at load.
            var mu = this.map[pos_num];
            var gob = this.CreateEventModel(this.GetPos(mu.x, mu.y), pos_num, this.dropMdl);
            gob.name = "drop_" + pos_num.ToString();
        }

        // ドロップ削除
        public void DestroyDrop(int pos_num)
        {
            // A drop_<index> child must exist. The model is told to Diappear, and any minimap
            // entry with that name is removed.
            string drop_name = "drop_" + pos_num.ToString();
            Transform gob = base.transform.Find(drop_name);
            MapObj mo = gob.GetComponent<MapObj>();
            mo.Diappear();

            for (int ix = 0; ix < this.mappingData[pos_num].objs.Count; ++ix)
            {
                var o = this.mappingData[pos_num].objs[ix] as GameObject;
                if (o.name == drop_name)
                {
                    GameObject.Destroy(o);
                    this.mappingData[pos_num].objs.RemoveAt(ix);
                    break;
                }
            }
        }

        // ドロップを敷き詰める
        public void SetDropFilled()
        {
            // A cell gets a drop when it has none of these event or hazard bits. Walls, doors,
            // InsideRoom, FootPrint and Battle do not prevent it. The Drop bit is set directly
            // rather than through MapUpdate, and the model is created at once.
            MapUnitFlag all_event =
                MapUnitFlag.BossRoom |
                MapUnitFlag.Stairs |
                MapUnitFlag.Item |
                MapUnitFlag.RaidBoss |
                MapUnitFlag.DamageZone_0 |
                MapUnitFlag.DamageZone_1 |
                MapUnitFlag.DamageZone_2 |
                MapUnitFlag.DarkZone |
                MapUnitFlag.WarpZone |
                MapUnitFlag.RotateZone |
                MapUnitFlag.SocialBattle |
                MapUnitFlag.Drop |
                MapUnitFlag.HealSpot |
                MapUnitFlag.SocialBox |
                MapUnitFlag.SocialTrap |
                MapUnitFlag.NewTrap |
                MapUnitFlag.CancelTrap;

            foreach (MapUnit mu in this.map)
            {
                if ((mu.flag & all_event) == 0)
                {
                    mu.flag |= MapUnitFlag.Drop;
                    this.CreateDrop(this.GetMapPosInt(mu.x, mu.y));
                }
            }
        }

        // ドロップを削除する
        public void ClearDrop()
        {
            // Calls DestroyDrop for each cell whose Drop bit is set. Each such cell must still
            // have its drop_<index> model.
            foreach (MapUnit mu in this.map)
            {
                if ((mu.flag & MapUnitFlag.Drop) == MapUnitFlag.Drop)
                {
                    this.DestroyDrop(this.GetMapPosInt(mu.x, mu.y));
                }
            }
        }

        // ソーシャルバトル追加
        public void AppendSocialBattle(int map_pos, SCSocialBattleSymbol[] bat_sym, bool appear_effect=true)
        {
            // bat_sym supplies the name shown on the new soul, looked up by this map index in
            // TombName.
            MapUnitFlag flag = map[map_pos].flag | MapUnitFlag.SocialBattle;
            this.MapUpdate(map_pos, flag, bat_sym, appear_effect);
        }

        // ソーシャルバトル削除
        public void DeleteSocialBattle(int map_pos)
        {
            MapUnitFlag flag = map[map_pos].flag & ~MapUnitFlag.SocialBattle;
            this.MapUpdate(map_pos, flag, null, true);
        }

        // レイドボスを取得
        public Transform GetRaidTransform(int pos_num)
        {
            // Returns null when no raid_<index> child exists.
            string raid_name = "raid_" + pos_num.ToString();
            Transform gob = base.transform.Find(raid_name);
            return gob;
        }

        // レイドバトル削除
        public void DeleteRaidBattle(int map_pos)
        {
            // Clearing RaidBoss makes MapUpdate call DestroyRaid, which needs the raid_<index>
            // model to exist.
            MapUnitFlag flag = map[map_pos].flag & ~MapUnitFlag.RaidBoss;
            this.MapUpdate(map_pos, flag, null, true);
        }

        // 飯屋削除
        public void DeleteHealSpot(int map_pos)
        {
            // Acts on the markers only and leaves the cell's flags as they are. MapUpdate takes
            // the same DestroyHeal path when it sees HealSpot cleared.
            this.DestroyHeal(map_pos);
        }

        // NewTrap
        private void CreateNewTrap(int pos_num)
        {
            // Adds a fresh MapObj component to the instance and sets it to Stay. No minimap entry
            // is made for this trap.
            var mu = this.map[pos_num];
            var gob = this.CreateEventModel(this.GetPos(mu.x, mu.y), pos_num, this.newTrapMdl);
            gob.name = "trap_" + pos_num.ToString();
            var mo = gob.AddComponent<MapObj>();
            mo.Stay();
        }
        public void DestroyNewTrap(int pos_num)
        {
            // Tells the trap_<index> model to Diappear; that child must exist.
            string trap_name = "trap_" + pos_num.ToString();
            Transform gob = base.transform.Find(trap_name);
            MapObj mo = gob.GetComponent<MapObj>();
            mo.Diappear();
        }

        // CancelTrap
        private void CreateCancelTrap(int pos_num)
        {
            // Unlike NewTrap, a cancel trap gets both a scene model and a minimap marker, both
            // named cancel_trap_<index>.
            var mu = this.map[pos_num];
            var gob = this.CreateEventModel(this.GetPos(mu.x, mu.y), pos_num, this.cancelTrapMdl);
            gob.name = "cancel_trap_" + pos_num.ToString();
            var mo = gob.AddComponent<MapObj>();
            mo.Stay();

            var cancel_trap = this.view.addCancelTrap(this.GetPos(mu.x, mu.y));
            cancel_trap.name = "cancel_trap_" + pos_num.ToString();
            this.AppendMappingData(mu.x, mu.y, cancel_trap);
        }
        public void DestroyCancelTrap(int pos_num)
        {
            // Same pattern as DestroySoul for cancel_trap_<index>: the model is told to Diappear,
            // and the minimap marker is destroyed and removed.
            string trap_name = "cancel_trap_" + pos_num.ToString();
            Transform gob = base.transform.Find(trap_name);
            MapObj mo = gob.GetComponent<MapObj>();
            mo.Diappear();

            for (int ix = 0; ix < this.mappingData[pos_num].objs.Count; ++ix)
            {
                var o = this.mappingData[pos_num].objs[ix] as GameObject;
                if (o.name == trap_name)
                {
                    GameObject.Destroy(o);
                    this.mappingData[pos_num].objs.RemoveAt(ix);
                    break;
                }
            }
        }

        // 地形差分反映
        private void MapUpdate(int pos_num, MapUnitFlag flag, SCSocialBattleSymbol[] bat_sym, bool appear_effect=true)
        {
            // Stores the new flags, then acts on the bit difference: addFlag holds bits set only
            // in the new value and removeFlag bits set only in the old one. Example: old Drop |
            // FootPrint and new SocialBox | FootPrint give addFlag SocialBox and removeFlag Drop,
            // so a box is created and the drop removed.
            MapUnit mu = this.map[pos_num];
            MapUnitFlag before = mu.flag;
            MapUnitFlag after = flag;
            mu.flag = after;
            // no_battle strips Battle from the stored flags. The difference below is still
            // computed from the unstripped value.
            if(this.no_battle)
            {
                mu.flag &= ~MapUnitFlag.Battle;
            }
            MapUnitFlag addFlag = ~before & after;
            MapUnitFlag removeFlag = before & ~after;

            // ソーシャルバトル追加
            if(HasFlag(addFlag, MapUnitFlag.SocialBattle))
            {
                this.CreateSoul(pos_num, appear_effect, this.TombName(pos_num, bat_sym));
            }
            // ソーシャルバトル削除
            if(HasFlag(removeFlag, MapUnitFlag.SocialBattle))
            {
                this.DestroySoul(pos_num);
            }
            // ソーシャルボックス追加
            if(HasFlag(addFlag, MapUnitFlag.SocialBox))
            {
                //宝箱
                this.CreateSocialBox(pos_num, true);
            }
            // ソーシャルボックス削除
            if(HasFlag(removeFlag, MapUnitFlag.SocialBox))
            {
                this.DestroySocialBox(pos_num);
            }
            // ソーシャルトラップ追加
            if(HasFlag(addFlag, MapUnitFlag.SocialTrap))
            {
                this.CreateTrap(pos_num);
            }
            // ソーシャルトラップ削除
            if(HasFlag(removeFlag, MapUnitFlag.SocialTrap))
            {
                this.DestroyTrap(pos_num);
            }
            // ドロップ追加
            if(HasFlag(addFlag, MapUnitFlag.Drop))
            {
                this.CreateDrop(pos_num);
            }
            // ドロップ削除
            if(HasFlag(removeFlag, MapUnitFlag.Drop))
            {
                this.DestroyDrop(pos_num);
            }
            // 飯屋削除
            if(HasFlag(removeFlag, MapUnitFlag.HealSpot))
            {
                this.DestroyHeal(pos_num);
            }
            // A visited cell has its minimap objects shown again on every update. This reveals the
            // soul and box markers created above, which AppendMappingData had hidden.
            if (HasFlag(flag, MapUnitFlag.FootPrint))
            {
                this.MappingDataSet(pos_num, true);
            }
            // レイドボス追加
            if(HasFlag(addFlag, MapUnitFlag.RaidBoss))
            {
                this.CreateRaid(pos_num, true);
            }
            // レイドボス削除
            if(HasFlag(removeFlag, MapUnitFlag.RaidBoss))
            {
                this.DestroyRaid(pos_num);
            }
            // NewTrap追加
            if(HasFlag(addFlag, MapUnitFlag.NewTrap))
            {
                this.CreateNewTrap(pos_num);
            }
            // NewTrap削除
            if(HasFlag(removeFlag, MapUnitFlag.NewTrap))
            {
                this.DestroyNewTrap(pos_num);
            }
            // CancelTrap追加
            if(HasFlag(addFlag, MapUnitFlag.CancelTrap))
            {
                this.CreateCancelTrap(pos_num);
                // A new cancel trap reveals its cell at once, whether or not the cell has been
                // visited.
                this.MappingDataSet(pos_num, true);
            }
            // CancelTrap削除
            if(HasFlag(removeFlag, MapUnitFlag.CancelTrap))
            {
                this.DestroyCancelTrap(pos_num);
            }
        }

        // 地形差分反映
        public void MapUpdate(UpdateUnit[] update, SCSocialBattleSymbol[] bat_sym)
        {
            // Applies each entry in order with the appear effect. u.unit is the complete new flag
            // value for that cell, not a delta, and one bat_sym array serves every entry.
            foreach(UpdateUnit u in update)
            {
                this.MapUpdate(u.pos, 
                    (MapUnitFlag)u.unit, bat_sym, true);
            }
        }

        // 終了
        public void Terminate()
        {
        }

        // xy座標を1次元に直す
        public int GetMapPosInt(int x, int y)
        {
            // Row-major index with no bounds check. Example: (3, 2) on a 10-wide map gives 23.
            return (y * this.size_x + x);
        }

        public void GetMapPosXY(int pos, out int x, out int y)
        {
            // Inverse of GetMapPosInt. Example: 23 with size_x 10 gives (3, 2).
            x = pos % this.size_x;
            y = pos / this.size_x;
        }

        // 座標を返す
        public Vector3 GetPos(int x, int y)
        {
            // オブジェクト自身の座標を取ってから
            Vector3 pos = this.transform.position;
            // オブジェクトからの差分を加える
            pos.x += x * unit_len;
            // Grid y grows toward negative z in world space. Example: cell (3, 2) with unit_len
            // 0.4 lies 1.2 along x and 0.8 toward -z from the stage position.
            pos.z += -y * unit_len;

            return pos;
        }

        // 建物情報
        public bool IsBossRoom(int x, int y)
        {
            // IsBossRoom and IsGate ignore free_move. GetMapUnit returns null outside the grid, so
            // callers must pass in-grid coordinates.
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.BossRoom);
        }
        public bool IsGate(int x, int y)
        {
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.Stairs);
        }
        public bool IsDamage(int x, int y)
        {
            // With free_move, this and the other hazard and event queries report false, so
            // stepping on a cell triggers nothing.
            if (this.free_move)
            {
                return false;
            }
            MapUnit mu = GetMapUnit(x, y);
            return mu.isDamage();
        }
        public bool IsDark(int x, int y)
        {
            if (this.free_move)
            {
                return false;
            }
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.DarkZone);
        }
        public bool IsWarp(int x, int y)
        {
            if (this.free_move)
            {
                return false;
            }
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.WarpZone);
        }
        public bool IsRot(int x, int y)
        {
            if (this.free_move)
            {
                return false;
            }
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.RotateZone);
        }
        public bool IsBattle(int x, int y, int battle_avoid_step)
        {
            // Also false while battle_avoid_step is above zero, whatever the cell's flags.
            if (this.free_move)
            {
                return false;
            }
            else if (0 < battle_avoid_step)
            {
                return false;
            }

            MapUnit mu = GetMapUnit(x, y);
            var b = mu.HasFlag(MapUnitFlag.Battle);
            return b;
        }
        public bool IsRaid(int x, int y)
        {
            if (this.free_move)
            {
                return false;
            }

            MapUnit mu = GetMapUnit(x, y);
            // Unlike the other queries here, an out-of-grid coordinate gives false instead of a
            // null lookup.
            if (null == mu)
            {
                return false;
            }
            return mu.HasFlag(MapUnitFlag.RaidBoss);
        }
        public bool IsSocialBattle(int x, int y)
        {
            if (this.free_move)
            {
                return false;
            }
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.SocialBattle);
        }
        public bool IsRaidBattle(int x, int y)
        {
            if (this.free_move)
            {
                return false;
            }
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.RaidBoss);
        }
        /// <summary>
        /// Takes a map index instead of coordinates and ignores free_move.
        /// </summary>
        public bool IsHealSpot(int pos)
        {
            return map[pos].HasFlag(MapUnitFlag.HealSpot);
        }
        public bool IsHeal(int x, int y)
        {        
            // Ignores free_move, unlike most other queries.
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.HealSpot);
        }
        public bool IsTreasure(int x, int y)
        {
            if (this.free_move)
            {
                return false;
            }
            // Reads the Item bit, which Treasure shares, so this is true for either.
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.Item);
        }
        public bool IsDrop(int x, int y)
        {
            if (this.free_move)
            {
                return false;
            }
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.Drop);
        }
        public bool IsDungeonEvent(int x, int y)
        {
            if (this.free_move)
            {
                return false;
            }
            // True when any of Treasure (the Item bit), HealSpot or Drop is set.
            MapUnit mu = GetMapUnit(x, y);
            return mu.isDungeonEvent();
        }
        public bool IsSocialBox(int x, int y)
        {
            if (this.free_move)
            {
                return false;
            }
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.SocialBox);
        }
        public bool IsNewTrap(int x, int y)
        {
            if (this.free_move)
            {
                return false;
            }
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.NewTrap);
        }
        public bool IsCancelTrap(int x, int y)
        {
            if (this.free_move)
            {
                return false;
            }
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.CancelTrap);
        }
        public MapTrap CreateTrapModel(int x, int y, float rotY)
        {
            // Returns an unparented trap instance at the cell centre, turned rotY degrees about Y.
            // The result is its MapTrap component, or null if the prefab has none.
            var gob = GameObject.Instantiate(this.trapMdl, this.GetPos(x, y), Quaternion.Euler(0.0f, rotY, 0.0f));
            return gob.GetComponent<MapTrap>();
        }
        public bool IsTrap(int x, int y)
        {
            if (this.free_move)
            {
                return false;
            }
            // Reads the SocialTrap bit; NewTrap and CancelTrap have queries of their own.
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.SocialTrap);
        }
        public bool IsDrama(int x, int y)
        {
            if (this.free_move)
            {
                return false;
            }
            MapUnit mu = GetMapUnit(x, y);
            return mu.HasFlag(MapUnitFlag.Drama);
        }

        // 座標にフラグを付ける
        public void SetUnitFlag(int p, MapUnitFlag flag)
        {
            // Changes the bits directly, so unlike MapUpdate no model is created or destroyed.
            // Before Initialize, when map is null, the call does nothing.
            if (null != map)
            {
                MapUnit mu = map[p];

                mu.flag |= flag;
            }
        }

        // 座標のフラグを取る
        public void UnsetUnitFlag(int p,MapUnitFlag flag)
        {
            if (null != map)
            {
                // Clears only the given bits and leaves every other bit as it is. As with
                // SetUnitFlag, no model changes and a null map makes it a no-op.
                MapUnit mu = map[p];

                mu.flag &= ~flag;
            }
        }

        // 座標のユニットを取得
        private MapUnit GetMapUnit(int x, int y)
        {
            // Linear search over all cells by coordinates rather than indexing. Returns null for
            // coordinates outside the grid.
            return Array.Find<MapUnit>(this.map, T => T.x == x && T.y == y);
        }

        // 開いている方向を取得
        public Dungeon.Direction GetOpenDirection(int x, int y, out Door door, out bool inout)
        {
            // Tries west, north, east and south in that order and returns the first open one, or
            // North when none is open. door and inout come from the last CanMove call made, which
            // is the chosen direction, or a closed one with door null.
            Dungeon.Direction dir = Dungeon.Direction.North;
            if (CanMove(x, y, x - 1, y, out door, out inout))
            {
                dir = Dungeon.Direction.West;
            }
            else if (CanMove(x, y, x, y - 1, out door, out inout))
            {
                dir = Dungeon.Direction.North;
            }
            else if (CanMove(x, y, x + 1, y, out door, out inout))
            {
                dir = Dungeon.Direction.East;
            }
            else if (CanMove(x, y, x, y + 1, out door, out inout))
            {
                dir = Dungeon.Direction.South;
            }
            return dir;
        }

        // 移動可能か判定
        public bool CanMove(int from_x, int from_y, int to_x, int to_y)
        {
            Door door;
            bool inout;
            // Same test as the overload below, with the door outputs thrown away.
            return CanMove(from_x, from_y, to_x, to_y, out door, out inout);
        }

        // 移動可能か判定(ドア情報付き)
        public bool CanMove(int from_x, int from_y, int to_x, int to_y, out Door door, out bool inout)
        {
            // Both cells are looked up before the bounds check. An out-of-grid target yields null
            // here, but the method returns false before that null is used.
            MapUnit fromMU = GetMapUnit(from_x, from_y);
            MapUnit toMU = GetMapUnit(to_x, to_y);
            door = null;
            inout = false;
            if (to_x < 0 || to_y < 0 || size_x <= to_x || size_y <= to_y)
            {
                return false;
            }
            // free_move makes any in-grid step passable; the bounds check above still applies.
            if (this.free_move)
            {
                return true;
            }

            // A horizontal edge is stored on the cell to its west. Moving east reads the source's
            // east bits and moving west reads the target's. A door found this way is returned with
            // inout false going east and true going west.
            if (from_x < to_x)
            {
                if (fromMU.HasFlag(MapUnitFlag.WEastBit))
                {
                    return false;
                }
                if (fromMU.HasFlag(MapUnitFlag.DEastBit))
                {
                    door = fromMU.doorCtrl[0];
                    inout = false;
                }
            }
            else if (to_x < from_x)
            {
                if (toMU.HasFlag(MapUnitFlag.WEastBit))
                {
                    return false;
                }
                if (toMU.HasFlag(MapUnitFlag.DEastBit))
                {
                    door = toMU.doorCtrl[0];
                    inout = true;
                }
            }

            // A vertical edge is stored on the upper cell. Moving south (y + 1) reads the source's
            // south bits with inout true, and moving north reads the target's with inout false. A
            // diagonal step checks both axes, and a vertical door replaces any horizontal one in
            // the outputs.
            if (from_y < to_y)
            {
                if (fromMU.HasFlag(MapUnitFlag.WSouthBit))
                {
                    return false;
                }
                if (fromMU.HasFlag(MapUnitFlag.DSouthBit))
                {
                    door = fromMU.doorCtrl[1];
                    inout = true;
                }
            }
            else if (to_y < from_y)
            {
                if (toMU.HasFlag(MapUnitFlag.WSouthBit))
                {
                    return false;
                }
                if (toMU.HasFlag(MapUnitFlag.DSouthBit))
                {
                    door = toMU.doorCtrl[1];
                    inout = false;
                }
            }
            // No wall lies across the step, so both a plain opening and a door count as passable.
            return true;
        }

        // マップのユニット数
        public int GetMapSize()
        {
            // Cell count, equal to the length of map and mappingData.
            return size_x * size_y;
        }

        // フロアのゴールか判定
        public bool IsFloorGoal(int pos)
        {
            MapUnit mu = map[pos];
            // True for BossRoom, Stairs or LastGoal; any one of them is enough.
            return mu.HasFlag(MapUnitFlag.BossRoom) || mu.HasFlag(MapUnitFlag.Stairs) || mu.HasFlag(MapUnitFlag.LastGoal);
        }

        // 未到達か判定
        public bool IsUnreached(int pos)
        {
            MapUnit mu = map[pos];
            // True while the cell has no FootPrint.
            return !mu.HasFlag(MapUnitFlag.FootPrint);
        }

        // 到達フラグを取得
        public BitArray GetReachFlag()
        {
            // Bit i is the FootPrint state of map index i, in the same row-major order.
            bool[] reach = this.map.Select(T => T.HasFlag(MapUnitFlag.FootPrint)).ToArray();
            return new BitArray(reach);
        }

        // ボス部屋、階段以外をすべて踏破したか判定
        public bool Disrupted()
        {
            // True when every cell apart from BossRoom and Stairs cells has FootPrint. Returns
            // false at the first unvisited cell and true for an empty map.
            for (int ix = 0; ix < map.Length; ix++)
            {
                if (map[ix].HasFlag(MapUnitFlag.BossRoom))
                {
                    continue;
                }
                if (map[ix].HasFlag(MapUnitFlag.Stairs))
                {
                    continue;
                }
                if (map[ix].HasFlag(MapUnitFlag.FootPrint))
                {
                    continue;
                }
                return false;
            }
            return true;
        }

        // 地形フラグを取得
        public long[] GetUnitFlag()
        {
            // Uses the same row-major layout as InitParam.unitFlag, so the result can serve as
            // unitFlag for a later Initialize.
            return this.map.Select(T => (long)T.flag).ToArray();
        }

        // 座標が持つ地形情報を取得
        public class MapUnit
        {
            /// <summary>
            /// Per-cell state: coordinates, current flag bits, scene objects toggled by culling,
            /// and the east and south Door components.
            /// </summary>
            public MapUnit(int x, int y, MapUnitFlag flag)
            {
                this.x = x;
                this.y = y;
                this.flag = flag;
            }

            // ダメージタイルに値するかを判定するのか
            public bool isDamage()
            {
                // True when any of the three damage bits is set.
                return (this.flag & MapUnitFlag.DamageZone_Any) != 0;
            }

            // ダンジョンイベントタイルに値するかを判定するのか
            public bool isDungeonEvent()
            {
                // DungeonEvent_Any covers Treasure, HealSpot and Drop. Treasure shares bit 37 with
                // Item, so Item cells match too.
                return (this.flag & MapUnitFlag.DungeonEvent_Any) != 0;
            }

            public bool HasFlag(MapUnitFlag f)
            {
                // Needs every bit of f, so passing a combined mask asks for all of its bits at
                // once.
                return (this.flag & f) == f;
            }

            public int         x;                  //サイズ同等の長さ座標x
            public int         y;                  //サイズ同等の長さ座標y
            public MapUnitFlag flag;               //単位フラッグ
            /// <summary>
            /// An entry stays null for an edge with no door.
            /// </summary>
            public Door[]      doorCtrl = new Door[2]; // [0] = east, [1] = south

            public void AddObj(GameObject gob)
            {
                // Grows the array by one for each object. The list feeds CullingCheck and only
                // ever grows.
                System.Array.Resize(ref this.objs, this.objs.Length + 1);
                this.objs[this.objs.Length - 1] = gob;
            }

            private GameObject[] objs = new GameObject[0];

            public void CullingCheck(int pl_x, int pl_y, int culling_len)
            {
                bool new_culled = false;

                // A cell is culled when its Manhattan distance to the player exceeds culling_len.
                // Example: player (3, 3) and cell (7, 5) are 6 apart, above 5, so the cell is
                // culled; a distance of exactly 5 stays visible.
                if (culling_len < Mathf.Abs(pl_x - x) + Mathf.Abs(pl_y - y))
                {
                    // 主人公位置から指定位置より遠い所はカリング
                    new_culled = true;
                }
                else
                {
                    new_culled = false;
                }
                // カリング状態が変わった時
                if (this.culled != new_culled)
                {
                    /*
                        画面のオブジェクトを a. 消去する場合と b. 再生する場合の2つの状態に変更する
                     */
                    foreach (GameObject item in this.objs)
                    {
                        // Objects are toggled only when the state flips. culled starts false, so
                        // the first call touches only cells that are already out of range.
                        item.SetActive(!new_culled);
                    }
                    this.culled = new_culled;
                }
            }

            /// <summary>
            /// Last culling state applied to objs; false until a CullingCheck finds the cell out of
            /// range.
            /// </summary>
            private bool culled;
        }

        // ダンジョン開始データ
        public class InitParam
        {
            /// <summary>
            /// World width of a cell; Initialize copies it before computing any position.
            /// </summary>
            public float unit_len;

            public int              size_x;
            public int              size_y;
            /// <summary>
            /// One flag value per cell in row-major order, at least size_x * size_y entries, cast
            /// to MapUnitFlag.
            /// </summary>
            public long[]           unitFlag;

            /// <summary>
            /// Applies to every heal spot on the floor: when true, each one gets the used marker at
            /// load.
            /// </summary>
            public bool             heal_used;

            /// <summary>
            /// Map index of the start cell, whose minimap objects are revealed at the end of
            /// Initialize.
            /// </summary>
            public int              init_pos;
            /// <summary>
            /// When true, dark overlay models are left out of the scene; the dark minimap markers
            /// are still made.
            /// </summary>
            public bool             avoid_dark;
            public int              gk_id;
            public int              seed;
            public SCSocialBattleSymbol[] bat_sym;

            public bool is_debug;
        }

        [Serializable]
        private class AdditionalObj
        {
            /// <summary>
            /// Chance compared with NextDouble in [0, 1) by SetAdditionalModel. A value of 0 never
            /// places a decoration and 1 always does.
            /// </summary>
            public float per;
            public GameObject[] obj;
        }

        // Mapデータ記録構造体
        private class MappingData
        {
            /// <summary>
            /// Minimap objects of one cell, stored untyped and cast back to GameObject when they
            /// are searched by name and removed.
            /// </summary>
            public ArrayList objs = new ArrayList();
        }
    }

}
