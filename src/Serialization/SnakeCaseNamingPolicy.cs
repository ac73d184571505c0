using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ObleNia.Serialization;

/// <summary>
///     A snake_case naming policy for JSON properties
/// </summary>
public class SnakeCaseNamingPolicy : JsonNamingPolicy
{
    /// <summary>
    ///     Converts the specified name using snake_case convention
    /// </summary>
    /// <param name="name">The name to convert</param>
    /// <returns>The name converted to snake_case</returns>
    public override string ConvertName(string name)
    {
        // Null and empty names come back unchanged, so the builder below always has at least one
        // character to work on.
        if(string.IsNullOrEmpty(name))
        {
            return name;
        }

        var result = new StringBuilder();

        for(var i = 0; i < name.Length; i++)
        {
            var current = name[i];

            if(char.IsUpper(current))
            {
                // An underscore goes before a capital only when it follows a lowercase letter or
                // starts a new word after an acronym. "URLValue" becomes "url_value" and "ID"
                // stays "id".
                if(i > 0 && (char.IsLower(name[i - 1]) || i < name.Length - 1 && char.IsLower(name[i + 1])))
                {
                    result.Append('_');
                }

                result.Append(char.ToLowerInvariant(current));
            }
            else
            {
                result.Append(current);
            }
        }

        return result.ToString();
    }

    public SnakeCaseNamingPolicy() {}
}
