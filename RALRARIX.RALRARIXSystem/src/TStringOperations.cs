/*
 * Converts a character index into a zero-based line number (X) and column (Y) by counting newlines
 * up to that index.
 */
using System;
using System.Drawing;

namespace RALRARIX.RALRARIXSystem {
    public class TStringOperations {
        public TStringOperations() {

        }
        public static Point GetStringPosition(string Str, int Index) {
            Point Result;
            Result = new Point();
            Result.Y = -1;
            // For "ab\ncd" with Index 4, the result is X=1, Y=1; an index on a newline gives Y=-1.
            for (int i = 0; i <= Index; i++) {
                if (i < Str.Length)
                    if (Str[i] == '\n') {
                        Result.X++;
                        Result.Y = -1;
                        continue;
                    }
                Result.Y++;
            }
            return Result;
        }
    }
}
