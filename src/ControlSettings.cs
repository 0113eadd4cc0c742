/*
 * Serializable pair of mouse field of view and mouse sensitivity, whose ToString gives the FOV, a
 * colon, then the sensitivity.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class ControlSettings
{
    public float mouseFOV;
    public float mouseSensitivity;

    public ControlSettings() { }

    public override string ToString()
    {
        return string.Concat(mouseFOV.ToString(), ":", mouseSensitivity.ToString());
    }
}
