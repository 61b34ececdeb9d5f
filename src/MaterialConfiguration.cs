/*
 * Declares an empty serializable class with no fields of its own.
 */
using System;

[Serializable]
public class MaterialConfiguration
{
}
