/*
 * Turns one data line into a list of string values. SplitVfkDataSentence cuts the line at
 * semicolons that lie outside double quotes and keeps the quotes themselves. The constructor then
 * drops the leading segment, maps empty and quote-only segments to null, collapses doubled quotes
 * and strips one surrounding pair. Values stay untyped strings, and any parsing error is rethrown
 * as an ISKNException carrying the line number.
 */
using RALRARIX.ISKN.Exceptions;
using RALRARIX.ISKN.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RALRARIX.ISKN.Vfk
{
    public class VfkDataSentence : VfkSentence
    {
        public readonly List<string> Values;
        public VfkDataSentence(string content, int lineNumber)
           : base(content, lineNumber)
        {
            try
            {
                List<string> valueContainers = this.SplitVfkDataSentence(content);
                this.Values = new List<string>();
                // Index 0 is the sentence prefix such as &DPAR, not a value.
                for (int i = 1; i < valueContainers.Count; i++)
                {
                    if (valueContainers[i] == VfkDocumentConstants.QUOTES_DOUBLE)
                    {
                        this.Values.Add(null);
                    }
                    else if (valueContainers[i] == VfkDocumentConstants.QUOTES_SINGLE.ToString())
                    {
                        this.Values.Add(null);
                    }
                    else if (string.IsNullOrEmpty(valueContainers[i]))
                    {
                        this.Values.Add(null);
                    }

                    else
                    {
                        // Example: "say ""hi""" becomes "say "hi"" here, and the outer pair is
                        // then stripped to give say "hi".
                        string value = valueContainers[i].Replace(VfkDocumentConstants.QUOTES_DOUBLE, VfkDocumentConstants.QUOTES_SINGLE.ToString());
                        if (value.ElementAt(0) == VfkDocumentConstants.QUOTES_SINGLE && value.ElementAt(value.Length - 1) == VfkDocumentConstants.QUOTES_SINGLE)
                        {
                            value = value.Remove(0, 1);
                            value = value.Remove(value.Length - 1, 1);
                        }
                        this.Values.Add(value);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new ISKNException(Resources.ERR_VFK_D, ex, null, lineNumber);
            }
        }

        private List<string> SplitVfkDataSentence(string content)
        {
            List<string> result = new List<string>();
            string helpParam = string.Empty;
            bool isQuote = false;

            // Example: &DX;1;"a;b";"" splits into &DX, 1, "a;b" and "", because the semicolon
            // inside quotes does not split. A doubled quote flips isQuote twice and leaves the
            // state unchanged.
            foreach (char c in content)
            {
                if (c == VfkDocumentConstants.QUOTES_SINGLE)
                {
                    helpParam += c.ToString();
                    if (isQuote) isQuote = false;
                    else isQuote = true;
                }
                else
                {
                    if (isQuote == false)
                    {
                        if (c == VfkDocumentConstants.SEPARATOR_ATTRIBUTE)
                        {
                            result.Add(helpParam);
                            helpParam = string.Empty;
                        }
                        else helpParam += c.ToString();
                    }
                    else helpParam += c.ToString();
                }
            }
            // The last segment has no trailing semicolon, so it is added after the loop; a line
            // with no separators yields a single segment.
            result.Add(helpParam);
            return result;
        }
    }
}
