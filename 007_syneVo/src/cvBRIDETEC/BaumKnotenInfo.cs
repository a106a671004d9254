/*
 * Holds a tree node's level, table and read-only flag as a value for comparison. Two instances are
 * equal when all three properties match, and the hash combines the same three, so equal instances
 * hash alike in dictionaries and sets.
 */
using System;
using System.Collections.Generic;

namespace cvBRIDETEC
{
    /// <summary>
    /// Beschreibt die Eigenschaften eines Knotens im Knotenbaum
    /// </summary>
    public class BaumKnotenInfo : IEquatable<BaumKnotenInfo>
    {
        public int Stufe { get; set; }

        public string Tabelle { get; set; }

        public bool NurLesen { get; set; }

        public override bool Equals(object? obj) { return Equals(obj as BaumKnotenInfo); }
        public bool Equals(BaumKnotenInfo? other)
        {
            return other is not null &&
                   Stufe == other.Stufe &&
                   Tabelle == other.Tabelle &&
                   NurLesen == other.NurLesen;
        }
        /// <summary>
        /// The default comparer checks for null on both sides before calling Equals, so two nulls
        /// compare equal and a single null compares unequal.
        /// </summary>
        public static bool operator ==(BaumKnotenInfo? left, BaumKnotenInfo? right) { return EqualityComparer<BaumKnotenInfo>.Default.Equals(left, right); }
        public static bool operator !=(BaumKnotenInfo? left, BaumKnotenInfo? right) { return !(left == right); }
        public override int GetHashCode()
        {
            // Unchecked lets the multiply-add wrap on overflow instead of throwing.
            unchecked
            {
                int hashCode = 1838076815;
                hashCode = hashCode * -1521134295 + Stufe.GetHashCode();
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Tabelle);
                hashCode = hashCode * -1521134295 + NurLesen.GetHashCode();
                return hashCode;
            }
        }
    }
}
