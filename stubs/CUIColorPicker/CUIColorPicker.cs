// Stand-in replacement for the CUIColorPicker UI colour picker (outside code that no registry serves):
// Setup shows a colour, and a pick (the start's `pick R G B`) sets Color and calls back whoever listens.
using System;
using UnityEngine;

public class CUIColorPicker : MonoBehaviour
{
    Color shown;
    Action<Color> onValueChange;

    public Color Color
    {
        get => shown;
        set
        {
            shown = value;
            onValueChange?.Invoke(value);
        }
    }

    public void Setup(Color color)
    {
        shown = color;
    }

    public void SetOnValueChangeCallback(Action<Color> callback)
    {
        onValueChange = callback;
    }
}
