// Alignment of the action UI's text.
public enum TextAlign
{
    Right
}
