/*
 * Declares UnityEvent subclasses that carry a Color or three float values.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public class ColorChangedEvent : UnityEvent<Color> { }

public class HSVChangedEvent : UnityEvent<float, float, float> { }
