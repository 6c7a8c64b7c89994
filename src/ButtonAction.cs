/// <summary>
/// What a popup button does when pressed.
/// </summary>
public delegate void ButtonAction();
