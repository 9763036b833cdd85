/*
 * Marks the property whose value, after the class name, forms storage keys.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Property)]
public class PrimaryKeyAttribute : System.Attribute
{
}
