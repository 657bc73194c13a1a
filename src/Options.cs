// A new Options holds the default options.
[System.Serializable]
public class Options {
    public float transparency = 1f;
    public float minTransparency = 0.3f;
    public float musicVolume = 1f;
    public float sundFXVolume = 1f;
    public bool isLeftHanded;
    public bool isJumpOnJoystick;
}
