/*
 * Orders an object among its siblings by a base position and then an offset, where -1 means no
 * offset. A Position converts to and from a "base,offset" string.
 */
using System;

namespace DRAVEVIO.PCM.Data
{
    /// <summary>
    /// The place of an object among its siblings in one structure: a base position and an
    /// offset from it (-1 = not set). Stored as "base,offset".
    /// </summary>
    public class Position
    {
        private int basePosition;
        private int offset;

        public Position(int basePosition)
            : this(basePosition, -1)
        {
        }

        public Position(int basePosition, int offset)
        {
            this.basePosition = basePosition;
            this.offset = offset;
        }

        /// <summary>
        /// "5" yields base 5 and offset -1, and "5,2" yields base 5 and offset 2. Parts after the
        /// second are ignored. int.Parse throws FormatException on a part that is not a number.
        /// </summary>
        public Position(string position)
        {
            string[] parts = position.Split(',');
            this.basePosition = int.Parse(parts[0]);
            this.offset = parts.Length > 1 ? int.Parse(parts[1]) : -1;
        }

        public int BasePosition
        {
            get { return basePosition; }
            set { basePosition = value; }
        }

        public int Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        /// <summary>
        /// Compares the bases first and uses the offsets only on a tie. For example, (5,-1) sorts
        /// before (5,0), which sorts before (6,-1).
        /// </summary>
        public int CompareTo(Position position)
        {
            if (basePosition != position.basePosition)
            {
                return basePosition.CompareTo(position.basePosition);
            }
            return offset.CompareTo(position.offset);
        }

        /// <summary>
        /// Always writes the offset, including -1. new Position(5) gives "5,-1", and the string
        /// constructor reads that back as the same two values.
        /// </summary>
        public override string ToString()
        {
            return basePosition + "," + offset;
        }
    }
}
