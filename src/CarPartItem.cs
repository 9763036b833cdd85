/*
 * Points a car sub-object's collider back to its owning CarItem.
 */
using UnityEngine;

public class CarPartItem : MonoBehaviour 
{
    public CarItem car;

}
