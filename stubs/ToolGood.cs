// Stand-in for ToolGood.Words (StringSearchEx keyword search): plain substring search over trimmed keywords.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ToolGood.Words
{
    public class StringSearchEx
    {
        string[] keywords = Array.Empty<string>();

        public void SetKeywords(ICollection<string> keywords)
        {
            this.keywords = keywords
                .Where(k => !string.IsNullOrWhiteSpace(k))
                .Select(k => k.Trim())
                .ToArray();
        }

        public bool ContainsAny(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            foreach (string keyword in keywords)
            {
                if (text.Contains(keyword, StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
