/*
 * Stores a length as one double in meters. Yards are worked out when read and turned back into
 * meters when set or constructed, using METER_2_YARD, so every unit path goes through TotalMeters.
 * The arithmetic operators, equality, ordering and hashing all use that meter value, which keeps
 * them consistent with one another. The UNIT switches accept METER and YARD and throw for COUNT or
 * any other value.
 */
namespace Sensor
{

    using System;

    [Serializable]
    public struct Distance : IEquatable<Distance>, IComparable<Distance>
    {
        public enum UNIT
        {
            METER,
            YARD,
            
            /// <summary>
            /// COUNT is not a unit; passing it to GetValueAs, SetValueAs or InitValueAs reaches the
            /// default branch and throws.
            /// </summary>
            COUNT,
        }
        
        /// <summary>
        /// Yards per meter: 1 m reads as 1.09361 yd, and FromYards(1.09361) gives back 1 m.
        /// </summary>
        public readonly static double METER_2_YARD = 1.09361;

        
        public Distance(double meters)
        {
            TotalMeters = meters;
        }     

        // SI unit.
        public double TotalMeters { get; private set; }

        // IMPERIAL unit.
        public double TotalYards { get { return TotalMeters * METER_2_YARD; } }

        static public Distance FromMeters(double value)
        {
           return new Distance(value);
        }

        static public Distance FromYards(double value)
        {
            // Divides by yards per meter, so 10 yd is stored as about 9.144 m.
            return new Distance(value / METER_2_YARD);
        }
     
		public double GetValueAs(UNIT unit)
		{
            switch (unit)
            {
                case UNIT.METER: return TotalMeters;
		        case UNIT.YARD: return TotalYards;
                default: throw new System.Exception("Mismatched Unit!");
            }
        }
		
		/// <summary>
		/// Changes this struct in place; if it is called on a copy, such as a value returned by a
		/// property, the original keeps its old value.
		/// </summary>
		public void SetValueAs(double value, UNIT unit)
		{
		    switch (unit)
            {
                case UNIT.METER: TotalMeters = value; break;
		        case UNIT.YARD: TotalMeters = value / METER_2_YARD; break;
                default: throw new System.Exception("Mismatched Unit!");
            }   
		}
        
        static public Distance InitValueAs(double value, UNIT unit)
		{
            switch (unit)
            {
                case UNIT.METER: return FromMeters(value);
		        case UNIT.YARD: return FromYards(value);
                default: throw new System.Exception("Mismatched Unit!");
            }   
        }

		// [+] Operator
        public static Distance operator +(Distance a, Distance b)
        {
            return new Distance(a.TotalMeters + b.TotalMeters);
        }

		// [-] Operator
        public static Distance operator -(Distance a, Distance b)
        {
            return new Distance(a.TotalMeters - b.TotalMeters);
        }
        
        public static Distance operator -(Distance a)
        {
            return new Distance(-a.TotalMeters);
        }

		// [*] Operator
        public static Distance operator *(Distance a, Distance b)
        {
            // Multiplies the raw meter values, so 2 m * 3 m gives a Distance holding 6.
            return new Distance(a.TotalMeters * b.TotalMeters);
        }
        
		// [/] Operator
        public static Distance operator /(Distance a, Distance b)
        {
            return new Distance(a.TotalMeters / b.TotalMeters);
        }
        
        /// <summary>
        /// The float is widened to double, and dividing by zero gives infinity or NaN instead of
        /// throwing.
        /// </summary>
        public static Distance operator /(Distance a, float b)
        {
            return new Distance(a.TotalMeters / b);
        }

		// Return Distance
        public static Distance Abs(Distance a)
        {
            return new Distance(Math.Abs(a.TotalMeters));
        }
        
        // Object Equals
        public override bool Equals(Object obj)
        {
            if ((obj is Distance) == false) return false;
            return Equals((Distance)obj);
        }

        public bool Equals(Distance other)
        {
            // Exact double comparison, so a value that went through yard conversion may differ by
            // rounding; GetHashCode hashes the same field, so equal distances hash equally.
            return (TotalMeters == other.TotalMeters);
        }

        // Comparison
        public int CompareTo(Distance other)
        {
            return TotalMeters.CompareTo(other.TotalMeters);
        }

        // Object Hash
        public override int GetHashCode()
        {
            return TotalMeters.GetHashCode();
        }

		// Object To String
        public override string ToString()
        {
            // Always prints meters, whatever unit the value was created from.
            return String.Format("{0}[m]", TotalMeters);
        }
    }
}
