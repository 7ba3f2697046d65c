/*
 * Scatters up to a requested number of figures at random points inside a screen rectangle, keeping
 * each figure's hit box off the dungeon rectangles and off figures already placed, and giving each
 * figure one balloon corner whose box stays fully on screen and off the dungeons. HitParam turns
 * the screen and dungeon RectTransforms into world Rects once, when it is built. SetPeople stores
 * that HitParam and calls GetHitRect to measure a throwaway figure and its four balloons. It then
 * tries random points through IsPlace, which appends each accepted placement to TriManPosList.
 * Nothing in this class clears that list, so placements add up across SetPeople calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Peltevex.Http.Item;
using Peltevex.Http.Prize;
using Peltevex.Sys.UI;
using Peltevex.Http.Map;

using System;
namespace Peltevex.Game.Social
{
    public class PlacePeople
    {
        /// <summary>
        /// Number of random points tried for one figure. If all of them fail, SetPeople stops, and
        /// neither that figure nor any later one is placed.
        /// </summary>
        const int RETRY_NUM = 100;

        /// <summary>
        /// Returns the live list, not a copy, so callers see each placement as IsPlace adds it.
        /// </summary>
        public List<TriManPos> TriManPosList { get { return triManPosList; } }
        public class HitParam
        {
            public Transform root;
            public Transform map_ui;
            public Rect screenRect;
            public Rect[] dungeonsRect;
            public RectTransform screenRectTransform;
            public RectTransform[] dungeonsRectTransform;
            /// <summary>
            /// The Rects are taken at this moment from root.lossyScale (z is dropped), so they go
            /// stale if the UI later moves or rescales, until a new HitParam is built.
            /// dungeonsRect[i] always matches _dungeonsRect[i].
            /// </summary>
            public HitParam(RectTransform _screenRect, RectTransform[] _dungeonsRect, Transform _root, Transform _map_ui)
            {
                screenRectTransform = _screenRect;
                dungeonsRectTransform = _dungeonsRect;
                root = _root;
                map_ui = _map_ui;

                var scale = root.lossyScale;

                screenRect = PlacePeople.GetWorldRect(screenRectTransform, scale);
                dungeonsRect = new Rect[_dungeonsRect.Length];
                for ( int i = 0 ; i < _dungeonsRect.Length ; i++ )
                {
                    dungeonsRect[i] = PlacePeople.GetWorldRect(dungeonsRectTransform[i], scale);
                }
            }
        }


        /// <summary>
        /// One accepted placement. xy is the chosen point, the two rects are the figure and balloon
        /// boxes already shifted to that point, and type is the balloon corner used. Nothing in
        /// this class sets activity.
        /// </summary>
        public class TriManPos
        {
            public int idx;
            public Vector2 xy;
            public Rect rectTriMan;
            public Rect rectBalloon;
            public BalloonView.BalloonPosType type;
            public SCActivity activity;

        }
        /// <summary>
        /// Set by SetPeople and read by GetRandomPos, IsPlace and GetHitRect, so those only work
        /// after SetPeople has received a non-null HitParam.
        /// </summary>
        HitParam hitParam_;

        /// <summary>
        /// Figure hit box relative to the figure's own origin. MoveRect shifts it onto each
        /// candidate point.
        /// </summary>
        UnityEngine.Rect rectTriMan;
        /// <summary>
        /// GetHitRect fills slots 0 to 3 in the order LEFT_UP, RIGHT_UP, LEFT_UNDER, RIGHT_UNDER,
        /// and IsPlace reads them by (int)type.
        /// </summary>
        UnityEngine.Rect[] rectBalloon;

        List<TriManPos> triManPosList;

        UnityEngine.Rect[] tempRectBalloon;

        public PlacePeople()
        {
            rectTriMan = new UnityEngine.Rect();

            rectBalloon = new UnityEngine.Rect[BalloonView.balloonPosTypeLength];

            triManPosList = new List<TriManPos>();

            tempRectBalloon = new UnityEngine.Rect[BalloonView.balloonPosTypeLength];
            for ( int i = 0 ; i < BalloonView.balloonPosTypeLength ; i++ )
            {
                tempRectBalloon[i] = new UnityEngine.Rect();
            }
        }


        /// <summary>
        /// A null hitParam returns with nothing changed. Each figure i gets up to RETRY_NUM random
        /// points. Example: with num 5, if figure i=2 fails all 100 tries, the loop stops, and only
        /// figures 0 and 1 are added by this call.
        /// </summary>
        public void SetPeople(int num, HitParam hitParam)
        {
            if ( hitParam == null )
            {
                return;
            }
            hitParam_ = hitParam;

            // Creates and destroys prefabs on every call, so the measured boxes always match the
            // current root scale.
            GetHitRect();

            for ( int i = 0 ; i < num ; i++ )
            {
                bool is_place = false;
                for ( int r = 0 ; r < RETRY_NUM ; r++ )
                {
                    UnityEngine.Vector2 xy = GetRandomPos();

                    is_place = IsPlace(xy, true, i);

                    if ( is_place )
                    {
                        break;
                    }
                }

                if ( !is_place )
                {
                    break;
                }
            }
        }


        /// <summary>
        /// Picks a uniform point inside screenRect. The point is the figure's origin, so the figure
        /// box itself may reach past the screen edge; only the balloon is checked for staying on
        /// screen.
        /// </summary>
        UnityEngine.Vector2 GetRandomPos()
        {
            return new UnityEngine.Vector2(UnityEngine.Random.Range(hitParam_.screenRect.xMin, hitParam_.screenRect.xMax), UnityEngine.Random.Range(hitParam_.screenRect.yMin, hitParam_.screenRect.yMax));
        }


        /// <summary>
        /// Checks run cheapest first: figure against dungeons, then against earlier figures, then
        /// balloon corners in random order. The first corner that passes is used. When addList is
        /// false the call only tests the point and records nothing.
        /// </summary>
        bool IsPlace(UnityEngine.Vector2 xy, bool addList, int idx)
        {
            var trHit = MoveRect(rectTriMan, xy.x, xy.y);

            foreach ( var dg in hitParam_.dungeonsRect )
            {
                if ( trHit.Overlaps(dg) )
                {
                    return false;
                }
            }

            // Only figure boxes are compared with earlier placements, so one figure's balloon may
            // overlap another figure or balloon.
            foreach ( var hit in triManPosList )
            {
                if ( trHit.Overlaps(hit.rectTriMan) )
                {
                    return false;
                }
            }


            UnityEngine.Rect        resultRect;
            resultRect = new UnityEngine.Rect();

            BalloonView.BalloonPosType resultType = BalloonView.BalloonPosType.LEFT_UP;

            // The shuffled order makes the chosen corner random among the corners that fit, not
            // always the first one in the enum.
            BalloonView.BalloonPosType[] randTypes = GetRandomBalloonType();
            bool isOk = false;
            foreach ( var type in randTypes )
            {
                var hit = MoveRect(rectBalloon[(int)type], xy.x, xy.y);

                // The balloon must lie fully inside the screen. A shared edge still counts as
                // inside.
                if ( IsInclusion(hit, hitParam_.screenRect) == false )
                {
                    continue;
                }




                bool isDungeon = false;
                foreach ( var dg in hitParam_.dungeonsRect )
                {
                    if ( hit.Overlaps(dg) )
                    {
                        isDungeon = true;
                        break;
                    }
                }
                if ( isDungeon )
                {
                    continue;
                }

                isOk = true;

                resultRect = hit;

                resultType = type;

                break;
            }

            // Even when the figure box is clear, the point is rejected if no corner fits, and
            // SetPeople then tries another point.
            if ( isOk == false )
            {
                return false;
            }


            if ( addList )
            {
                var triMan = new TriManPos();

                triMan.idx = idx;

                triMan.xy = xy;

                triMan.rectTriMan = trHit;
                triMan.rectBalloon = resultRect;
                triMan.type = resultType;

                triManPosList.Add(triMan);
            }

            return true;
        }

        /// <summary>
        /// True when small lies within big, edges included. Example: with big from x=0 to 100,
        /// small from 90 to 100 passes, while small from 90 to 101 fails.
        /// </summary>
        bool IsInclusion(Rect small, Rect big)
        {
            if ( big.min.x <= small.min.x )
            {
                if ( big.min.y <= small.min.y )
                {
                    if ( big.max.x >= small.max.x )
                    {
                        if ( big.max.y >= small.max.y )
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a new four-entry array each call, then swaps each slot in turn with a slot picked
        /// by Random.Range over 0 to balloonPosTypeLength-1 (the upper bound is excluded).
        /// </summary>
        BalloonView.BalloonPosType[] GetRandomBalloonType()
        {
            var types = new BalloonView.BalloonPosType[]
            {
                BalloonView.BalloonPosType.LEFT_UP,
                BalloonView.BalloonPosType.RIGHT_UP,
                BalloonView.BalloonPosType.LEFT_UNDER,
                BalloonView.BalloonPosType.RIGHT_UNDER
            };

            for ( int i = 0 ; i < BalloonView.balloonPosTypeLength ; i++ )
            {
                int num = UnityEngine.Random.Range(0, (int)BalloonView.balloonPosTypeLength);

                var type = types[i];
                types[i] = types[num];
                types[num] = type;
            }

            return types;
        }


        /// <summary>
        /// The five prefabs exist only so their hit RectTransforms can be read. Each balloon box
        /// gets the world position of the matching figure BalloonRoots entry as an offset, which
        /// places it relative to the figure's origin.
        /// </summary>
        void GetHitRect()
        {
            var trMan = Manager.Create<TriManView>("Prefabs/Social/tri_man");
            var trBalloonLeftUp = Manager.Create<BalloonView>(BalloonView.GetBalloonPrefabName(BalloonView.BalloonPosType.LEFT_UP));
            var trBalloonRightUp = Manager.Create<BalloonView>(BalloonView.GetBalloonPrefabName(BalloonView.BalloonPosType.RIGHT_UP));
            var trBalloonLeftUnder = Manager.Create<BalloonView>(BalloonView.GetBalloonPrefabName(BalloonView.BalloonPosType.LEFT_UNDER));
            var trBalloonRightUnder = Manager.Create<BalloonView>(BalloonView.GetBalloonPrefabName(BalloonView.BalloonPosType.RIGHT_UNDER));


            var scale = hitParam_.root.lossyScale;

            rectTriMan = GetWorldRect(trMan.GetHitRect(), scale);
            rectTriMan = GetLocalHitRect(trMan.GetHitRect(), scale);
            rectBalloon[0] = GetLocalHitRect(trBalloonLeftUp.GetHitRect(), scale, trMan.BalloonRoots[0]);
            rectBalloon[1] = GetLocalHitRect(trBalloonRightUp.GetHitRect(), scale, trMan.BalloonRoots[1]);
            rectBalloon[2] = GetLocalHitRect(trBalloonLeftUnder.GetHitRect(), scale, trMan.BalloonRoots[2]);
            rectBalloon[3] = GetLocalHitRect(trBalloonRightUnder.GetHitRect(), scale, trMan.BalloonRoots[3]);


            // Unity's Destroy takes effect at the end of the frame, so the reads above are
            // finished before the objects go away.
            GameObject.Destroy(trMan.gameObject);
            GameObject.Destroy(trBalloonLeftUp.gameObject);
            GameObject.Destroy(trBalloonRightUp.gameObject);
            GameObject.Destroy(trBalloonLeftUnder.gameObject);
            GameObject.Destroy(trBalloonRightUnder.gameObject);
        }

        /// <summary>
        /// Uses the bottom-left world corner as the origin and scales the rect size by the given
        /// scale. Example: a 200x100 rect with scale 0.01 gives a 2x1 box.
        /// </summary>
        static UnityEngine.Rect GetWorldRect(UnityEngine.RectTransform rt, Vector2 scale)
        {
            UnityEngine.Vector3[] corners = new UnityEngine.Vector3[4];
            rt.GetWorldCorners(corners);

            var pos = corners[0];

            Vector2 size = new Vector2(scale.x * rt.rect.size.x, scale.y * rt.rect.size.y);

            return new Rect((Vector2)pos, size);
        }

        /// <summary>
        /// The position is (local bottom-left corner + anchoredPosition + parent world position) *
        /// scale, and the size is rect size * scale. Both are then multiplied by localScale, with
        /// the absolute value used for the size. Example: corner x -50, anchored x 10, no parent,
        /// scale 0.01 gives x -0.4; with localScale.x -1 this becomes 0.4, while the width stays
        /// positive.
        /// </summary>
        static UnityEngine.Rect GetLocalHitRect(UnityEngine.RectTransform rt, Vector2 scale, UnityEngine.Transform parent = null)
        {
            UnityEngine.Vector3[] corners = new UnityEngine.Vector3[4];
            rt.GetLocalCorners(corners);

            float offsetX = 0;
            float offsetY = 0;

            if ( parent != null )
            {
                offsetX = parent.position.x;
                offsetY = parent.position.y;
            }

            var pos = new UnityEngine.Vector3((corners[0].x + rt.anchoredPosition.x + offsetX) * scale.x, (corners[0].y + rt.anchoredPosition.y + offsetY) * scale.y, 1);

            Vector2 size = new Vector2(scale.x * rt.rect.size.x, scale.y * rt.rect.size.y);


            Rect rect = new Rect((Vector2)pos, size);

            var localScale = rt.localScale;
            rect.x *= localScale.x;
            rect.y *= localScale.y;
            rect.width *= Mathf.Abs(localScale.x);
            rect.height *= Mathf.Abs(localScale.y);
            return rect;
        }


        /// <summary>
        /// Rect is a struct, so the caller's rect is left as it was and a shifted copy is returned.
        /// </summary>
        static Rect MoveRect(Rect rect, float x, float y)
        {
            rect.x += x;
            rect.y += y;
            return rect;
        }
    }
}
