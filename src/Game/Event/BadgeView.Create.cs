/*
 * Builds an event badge from its prefab under a given parent, but only when the given event list
 * contains a matching event. An event matches by an area rule for certain home, shop and red-dot
 * event types, or by its type being one of the requested ids. When nothing matches, no badge is
 * built and null is returned.
 */
using System;
using Peltevex.Sys.UI;
using UnityEngine;
using Peltevex.Http.Event;
using TALVORA.Common;
using TALVORA.uGUI;

namespace Peltevex.Game.Event
{
    using Manager = Peltevex.Sys.UI.Manager;

    public partial class BadgeView : MonoBehaviour
    {
        const string PrefabPath = "Prefabs/Event/event_badge_item";

        /// <summary>
        /// Sentinel meaning that no event id or no area was given.
        /// </summary>
        const int Invalid = -1;

        public static BadgeView Create(Transform root)
        {
            var badgeView = Manager.Create<BadgeView>(PrefabPath, root);
            badgeView.Setup();         
            return badgeView;
        }

        /// <summary>
        /// With the default eventId of -1, only events whose event_type is -1 can match by id.
        /// </summary>
        public static BadgeView CreateWithId(Transform root, SCBD[] events, int eventId = Invalid, int areaType = Invalid)
        {
            return CreateWithId(root, events, new int[] { eventId }, areaType);
        }

        public static BadgeView CreateWithId(Transform root, SCBD[] events, int[] eventId, int areaType = Invalid)
        {
            // Array.Exists throws ArgumentNullException when events is null.
            if (Array.Exists(events, (bd) =>
            {

                // The area rule applies only when an area is given and only to the listed event
                // types; other types go straight to the id match.
                if (areaType != Invalid)
                {
                    switch (bd.event_type)
                    {
                        case (int)EventType.Reddot_btn:
                        case (int)EventType.HomeButton_beat:
                        case (int)EventType.HomeButton_combo:
                        case (int)EventType.HomeButton_runcount:
                        case (int)EventType.ShopButton_login:
                        case (int)EventType.EriDaikin:
                            foreach (var area in bd.area_types)
                            {
                                if (area == areaType)
                                {
                                    return true;
                                }
                                // An event that lists area 1 matches whatever areaType was asked
                                // for.
                                if (area == 1)
                                {
                                    return true;
                                }
                            }
                            break;
                    }
                }

                // Reached when the area rule did not match; the event still matches if its type
                // equals any requested id.
                return Array.Exists(eventId, (id) =>
                {
                    return id == bd.event_type;
                });

            }))
            {
                return Create(root);
            }
            // Callers must handle a null result when no event qualifies.
            return null;
        }
        
    }
}
