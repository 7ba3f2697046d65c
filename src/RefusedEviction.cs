using UnityEngine;

// 立ち退き拒否
public class RefusedEviction : MonoBehaviour
{
}
