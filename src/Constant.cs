using UnityEngine;

/// <summary>
/// What the menu hands the race: ShowCaseHandler.ClickOnPlay sets these from the bike on show.
/// Controle (0 tilt, 1 buttons) starts from the saved choice.
/// </summary>
public static class Constant
{
    public static int GameMode;
    public static int CitySelection;
    public static int bikeIndex;

    public static float AccelarationLimit;
    public static float BoostSpeed;
    public static float BreakLimit;
    public static float HandlingLimit;
    public static float maxBikeSpeed;
    public static int BoosLimit;
    public static int MaxComboVal;

    public static float Camera_Height;
    public static Vector3 Camera_Offset;
    public static float Camera_Distance;
    public static float Camera_x_angle;

    public static Texture GlovesSprite;
    public static Color BikeBodyColor;

    public static int Controle = PlayerPrefs.GetInt("Controle", 0);
}
