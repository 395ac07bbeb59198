/// <summary>
/// Parameterless callback used for completion notifications.
/// </summary>
public delegate void VoidCallback();
