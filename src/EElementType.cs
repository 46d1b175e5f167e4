/// <summary>
/// What kind of NGUI element a CElementBase wraps; each element class sets its own value.
/// </summary>
public enum EElementType
{
    None = 0,
    Label,
    Button,
    ImageButton,
    Checkbox,
    Input,
    ProgressBar,
    Slider,
    TabButton,
    TabPanel,
    UITexture,
    DynamicComponent,
}
