/*
 * Empty component that declares no fields or methods at all.
 */
using UnityEngine;


public class SelectByTag : MonoBehaviour {

}
