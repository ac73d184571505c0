namespace ObleNia.Logging;

/// <summary>
/// Internal structure to hold structured log values for lazy formatting.
/// </summary>
internal readonly struct StructuredLogValues(string messageTemplate, object[] values)
{
    public override string ToString()
    {
        // Formatting runs only when ToString is called, so a disabled or discarding logger never
        // pays for it.
        return MessageTemplateFormatter.Format(messageTemplate, values);
    }
}
