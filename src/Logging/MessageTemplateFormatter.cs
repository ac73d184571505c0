using System.Buffers;
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;

namespace ObleNia.Logging;

/// <summary>
/// High-performance message template formatter with caching and optimized formatting.
/// </summary>
internal static class MessageTemplateFormatter
{
    /// <summary>
    /// Thread-safe cache for compiled message templates.
    /// </summary>
    private static readonly ConcurrentDictionary<string, CompiledTemplate>
        TemplateCache = new(Environment.ProcessorCount, 1024);

    private const int MaxCachedTemplates = 1024;

    /// <summary>
    /// Formats a message template with the provided arguments.
    /// </summary>
    public static string Format(string messageTemplate, object[] args)
    {
        // Empty templates and calls without arguments skip parsing, so "{{" stays doubled and
        // "{X}" stays literal in those cases.
        if (string.IsNullOrEmpty(messageTemplate) || args.Length == 0)
            return messageTemplate;

        // Parsing happens once per distinct template string; later calls with the same text reuse
        // the cached segments.
        var compiledTemplate = GetOrCompileTemplate(messageTemplate);
        return compiledTemplate.Render(args);
    }

    /// <summary>
    /// Gets a cached compiled template or compiles a new one.
    /// </summary>
    private static CompiledTemplate GetOrCompileTemplate(string messageTemplate)
    {
        // A lookup first keeps the hot path to one dictionary read; two threads that miss may both
        // compile, and TryAdd keeps one result.
        if (TemplateCache.TryGetValue(messageTemplate, out var cached))
            return cached;

        // Compiling happens before the size check, so the cost of parsing is paid even if the
        // cache is about to be cleared.
        var compiled = CompileTemplate(messageTemplate);

        // Clear cache when it reaches max size
        if (TemplateCache.Count >= MaxCachedTemplates)
            TemplateCache.Clear();

        // Clearing the whole cache at 1024 entries bounds memory at the cost of recompiling every
        // template afterwards.
        TemplateCache.TryAdd(messageTemplate, compiled);
        return compiled;
    }

    /// <summary>
    /// Compiles a message template into an optimized representation.
    /// </summary>
    private static CompiledTemplate CompileTemplate(string messageTemplate)
    {
        // Segments alternate literal text and placeholders in template order; parameterIndex
        // counts placeholders, so they bind to args by position.
        var segments = new List<TemplateSegment>();
        var currentPos = 0;
        var parameterIndex = 0;

        while (currentPos < messageTemplate.Length)
        {
            // Only '{' is scanned for; a lone '}' stays in the literal text, and "}}" is not
            // collapsed to one brace.
            var parameterStart = messageTemplate.IndexOf('{', currentPos);
            if (parameterStart == -1)
            {
                // No more parameters, add remaining text
                if (currentPos < messageTemplate.Length)
                    segments.Add(new TemplateSegment
                    {
                        IsParameter = false,
                        Text = messageTemplate[currentPos..]
                    });
                break;
            }

            // Handle escaped braces
            if (parameterStart < messageTemplate.Length - 1 && messageTemplate[parameterStart + 1] == '{')
            {
                // For "{{" the literal up to and including the first brace is kept, so "a{{b"
                // yields "a{" then continues at "b".
                segments.Add(new TemplateSegment
                {
                    IsParameter = false,
                    Text = messageTemplate[currentPos..(parameterStart + 1)]
                });
                currentPos = parameterStart + 2;
                continue;
            }

            // Add text before parameter
            if (parameterStart > currentPos)
                segments.Add(new TemplateSegment
                {
                    IsParameter = false,
                    Text = messageTemplate[currentPos..parameterStart]
                });

            // The search for '}' starts at the opening brace, so nested braces are not supported:
            // "{a{b}" gives the name "a{b".
            var parameterEnd = messageTemplate.IndexOf('}', parameterStart);
            if (parameterEnd == -1)
            {
                // An unclosed '{' makes the rest of the template literal text, so the remainder
                // can still render.
                segments.Add(new TemplateSegment
                {
                    IsParameter = false,
                    Text = messageTemplate[parameterStart..]
                });
                break;
            }

            // Extract parameter specification
            var paramSpec = messageTemplate[(parameterStart + 1)..parameterEnd];
            string? paramName;
            string? paramFormat = null;

            // Parse parameter name and optional format
            var colonIndex = paramSpec.IndexOf(':');
            // Only the first colon splits name from format: "{Time:HH:mm}" gives name "Time" and
            // format "HH:mm".
            if (colonIndex >= 0)
            {
                paramName = paramSpec[..colonIndex];
                paramFormat = paramSpec[(colonIndex + 1)..];
            }
            else
            {
                paramName = paramSpec;
            }

            // An empty "{}" still becomes a placeholder with an empty name and takes the next
            // argument.
            segments.Add(new TemplateSegment
            {
                IsParameter = true,
                Text = paramName,
                Format = paramFormat,
                Index = parameterIndex++
            });

            // Scanning resumes just past the closing brace.
            currentPos = parameterEnd + 1;
        }

        return new CompiledTemplate(segments.ToArray());
    }

    /// <summary>
    /// Represents a segment of a message template.
    /// </summary>
    private readonly struct TemplateSegment
    {
        /// <summary>Whether this segment is a parameter placeholder.</summary>
        public bool IsParameter { get; init; }

        /// <summary>The text content or parameter name.</summary>
        public string Text { get; init; }

        /// <summary>Optional format specification.</summary>
        public string? Format { get; init; }

        /// <summary>Parameter index for parameters.</summary>
        public int Index { get; init; }
    }

    /// <summary>
    /// A compiled message template optimized for repeated formatting.
    /// </summary>
    private sealed class CompiledTemplate
    {
        private readonly TemplateSegment[] _segments;

        public CompiledTemplate(TemplateSegment[] segments)
        {
            _segments = segments;
        }

        /// <summary>
        /// Renders the template with the provided arguments.
        /// </summary>
        public string Render(object[] args)
        {
            // The estimate calls ToString on every argument, so each argument is converted once
            // here and again when appended.
            var estimatedLength = EstimateLength(args);
            var sb = new StringBuilder(estimatedLength);

            foreach (var segment in _segments)
                if (segment.IsParameter)
                {
                    if (segment.Index < args.Length)
                    {
                        var value = args[segment.Index];
                        if (value != null)
                        {
                            // A format is applied only for IFormattable values, always with the
                            // invariant culture; other values use plain ToString and ignore the
                            // format.
                            if (!string.IsNullOrEmpty(segment.Format) && value is IFormattable formattable)
                                sb.Append(formattable.ToString(segment.Format, CultureInfo.InvariantCulture));
                            else
                                sb.Append(value);
                        }
                        else
                        {
                            // Null arguments render as the text "null" rather than an empty
                            // string.
                            sb.Append("null");
                        }
                    }
                    else
                    {
                        // A placeholder with no matching argument is written back as "{Name}" or
                        // "{Name:Format}", so surplus placeholders stay visible.
                        sb.Append('{').Append(segment.Text);
                        if (!string.IsNullOrEmpty(segment.Format))
                            sb.Append(':').Append(segment.Format);
                        sb.Append('}');
                    }
                }
                else
                {
                    sb.Append(segment.Text);
                }

            return sb.ToString();
        }

        /// <summary>
        /// Estimates the total length needed for the formatted result.
        /// </summary>
        private int EstimateLength(object[] args)
        {
            var length = 0;
            foreach (var segment in _segments)
                if (segment.IsParameter && segment.Index < args.Length)
                    length += args[segment.Index]?.ToString()?.Length ?? 4;
                else
                    length += segment.Text.Length;
            return length;
        }
    }
}
