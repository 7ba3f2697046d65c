/*
 * Empty singleton component that adds nothing to Singleton<Manager>.
 */
using UnityEngine;
using TALVORA.Common;

namespace TALVORA.NoahPass.VideoAds {
    public class Manager : Singleton<Manager> {
    }

}
