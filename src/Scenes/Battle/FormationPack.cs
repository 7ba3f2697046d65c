/*
 * Holds an array of Vector3 positions, filled from a binary TextAsset in Resources or from
 * transforms' world positions, and writes them back as localPosition. The binary is an Int32 count
 * followed by that many x, y, z Single triples, read in BinaryReader's little-endian order.
 * copyToAdaptive applies fixed slot choices for one to three units and a one-to-one copy
 * otherwise.
 */
using UnityEngine;
using System.IO;

namespace Peltevex.Scenes.Battle
{
    /// <summary>
    /// As a struct, a copy of this value copies only the array reference. Copies share one
    /// positions_ array until one of them reloads or recaptures.
    /// </summary>
    public struct FormationPack
    {
        public int Length
        {
            get
            {
                return (positions_ == null) ? 0 : positions_.Length;
            }
        }

        public Vector3[] Positions
        {
            get
            {
                return positions_;
            }
        }

        public void serialize(string path)
        {
        }
        /// <summary>読み込み
        /// </summary>
        public void deserialize(string path)
        {
            var asset = Resources.Load<TextAsset>(path);
            // A missing asset leaves any existing positions unchanged.
            if(null == asset)
            {
                return;
            }

            using (var fs = new MemoryStream(asset.bytes))
            {
                using (var br = new BinaryReader(fs))
                {
                    int cnt = br.ReadInt32();
                    positions_ = new Vector3[cnt];

                    for (int i = 0; i < cnt; i++)
                    {
                        positions_[i].x = br.ReadSingle();
                        positions_[i].y = br.ReadSingle();
                        positions_[i].z = br.ReadSingle();
                    }

                    br.Close();
                    fs.Close();
                }
            }
        }

        public void copyFrom(Transform[] transforms)
        {
            if(transforms == null)
            {
                positions_ = null;
                return;
            }

            positions_ = new Vector3[transforms.Length];

            for(int i = 0; i < positions_.Length; i++)
            {
                positions_[i] = transforms[i].position;
            }
        }

        public void copyTo(Transform[] transforms)
        {
            if (positions_ == null)
            {
                return;
            }

            // The loop runs over the stored positions, so transforms needs at least Length
            // entries. Any extra transforms keep their current positions.
            for (int i = 0; i < positions_.Length; i++)
            {
                transforms[i].localPosition = positions_[i];
            }
        }
        public void copyToAdaptive(Transform[] transforms, int num, bool existsBoss)
        {

            // A boss, or a count of zero or less, falls back to the plain one-to-one copy.
            if (existsBoss || num <= 0)
            {
                copyTo(transforms);
                return;
            }

            if (positions_ == null)
            {
                return;
            }

            // For 1 unit, slot 4 is used; for 2 units, slots 5 and 6; for 3 units, slots 0, 4 and
            // 3. These cases therefore need at least seven stored positions. Counts of 4 or more
            // copy every slot in order.
            switch (num)
            {
                case 1:
                    transforms[0].localPosition = positions_[4];
                    break;

                case 2:
                    transforms[0].localPosition = positions_[5];
                    transforms[1].localPosition = positions_[6];
                    break;

                case 3:
                    transforms[0].localPosition = positions_[0];
                    transforms[1].localPosition = positions_[4];
                    transforms[2].localPosition = positions_[3];
                    break;

                case 4:
                case 5:
                default:
                    for (int i = 0; i < positions_.Length; i++)
                    {
                        transforms[i].localPosition = positions_[i];
                    }
                    break;
            }

        }

        private Vector3[] positions_;
    }
}
