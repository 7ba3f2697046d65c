/*
 * Component that only holds a list of collider names as strings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TALVORA.SpringBone
{
    public class SpringImportTemp : MonoBehaviour
    {
        public List<string> colliderNames = new List<string>();
    }
}
