/*
 * Implements complex arithmetic on a mutable pair of doubles, with X and Y as aliases of the real
 * and imaginary parts so points and complex numbers interchange. Each operator returns a new
 * instance and leaves its operands unchanged. Complex division multiplies by the conjugate and
 * then reuses the scalar overload. Equality compares both parts exactly, and the hash uses the
 * same two fields.
 */
using System;


namespace SYVELIO
{
	public class Komplex
	{
		private double m_Real;
		private double m_Imag;

		public Komplex()
		{
			m_Real = 0.0;
			m_Imag = 0.0;
		}

		/// <summary>
		/// Maps the point's x to the real part and y to the imaginary part.
		/// </summary>
		public Komplex(Punkt P)
		{
			m_Real = P.x;
			m_Imag = P.y;
		}

		public Komplex(double re, double im)
		{
			m_Real = re;
			m_Imag = im;
		}

		public static Komplex operator -(Komplex Z1, Komplex Z2)
		{
			Komplex temp_Komplex = new Komplex();
			temp_Komplex = new Komplex((Z1.Real - Z2.Real), (Z1.Imag - Z2.Imag));
			return temp_Komplex;
		}
		public static bool operator !=(Komplex Z1, Komplex Z2)
		{
			bool temp_bool;
			if ((Z1.Real != Z2.Real) || !(Z1.Imag == Z2.Imag))
			{
				temp_bool = true;
			}
			else
			{
				temp_bool = false;
			}
			return temp_bool;
		}
		/// <summary>
		/// Uses (a+bi)(c+di) = (ac-bd) + (ad+bc)i, so (1+2i)(3+4i) gives -5+10i.
		/// </summary>
		public static Komplex operator *(Komplex Z1, Komplex Z2)
		{
			Komplex temp_Komplex = new Komplex();
			temp_Komplex = new Komplex(((Z1.Real * Z2.Real) - (Z1.Imag * Z2.Imag)), ((Z1.Real * Z2.Imag) + (Z2.Real * Z1.Imag)));
			return temp_Komplex;
		}
		public static Komplex operator *(Komplex Z1, double dWert)
		{
			return new Komplex((Z1.Real * dWert), (Z1.Imag * dWert));
		}
		public static Komplex operator *(double dWert, Komplex Z2)
		{
			return new Komplex((Z2.Real * dWert), (Z2.Imag * dWert));
		}
		/// <summary>
		/// (1+2i)/(3+4i) becomes (11+2i)/25, that is 0.44+0.08i. A zero divisor has zero squared
		/// magnitude, so the double division yields infinity or NaN rather than throwing.
		/// </summary>
		public static Komplex operator /(Komplex Z1, Komplex Z2)
		{
			Komplex temp_Komplex = (Z1 * Conj(Z2));

			temp_Komplex = (temp_Komplex / ((Z2.Real * Z2.Real) + (Z2.Imag * Z2.Imag)));
			return temp_Komplex;
		}
		public static Komplex operator /(Komplex Z1, double dWert)
		{
			Komplex temp_Komplex = new Komplex();

			temp_Komplex = new Komplex((Z1.Real / dWert), (Z1.Imag / dWert));
			return temp_Komplex;
		}
		/// <summary>
		/// Promotes the scalar to a complex number with zero imaginary part, so complex division
		/// applies.
		/// </summary>
		public static Komplex operator /(double dWert, Komplex Z2)
		{
			Komplex temp_Komplex = new Komplex();

			temp_Komplex = (new Komplex(dWert, 0.0) / Z2);
			return temp_Komplex;
		}

		public static Komplex operator +(Komplex Z1, Komplex Z2)
		{
			Komplex temp_Komplex = new Komplex();
			temp_Komplex = new Komplex((Z1.Real + Z2.Real), (Z1.Imag + Z2.Imag));
			return temp_Komplex;
		}
		public static bool operator ==(Komplex Z1, Komplex Z2)
		{
			bool temp_bool;
			if ((Z1.Real == Z2.Real) && (Z1.Imag == Z2.Imag))
			{
				temp_bool = true;
			}
			else
			{
				temp_bool = false;
			}
			return temp_bool;
		}
		public static double Abs(Komplex Z)
		{
			return Math.Sqrt(((Z.Real * Z.Real) + (Z.Imag * Z.Imag)));
		}
		/// <summary>
		/// Atan2 returns radians from -π to π, so (0,1) gives π/2. Polar reverses Abs and Arg.
		/// </summary>
		public static double Arg(Komplex Z)
		{
			return Math.Atan2(Z.Imag, Z.Real);
		}
		public static Komplex Conj(Komplex Z)
		{
			Komplex temp_Komplex = new Komplex();
			temp_Komplex = new Komplex(Z.Real, -Z.Imag);
			return temp_Komplex;
		}
		public override bool Equals(object obj)
		{
			bool temp_bool = (this == ((Komplex)obj));
			return temp_bool;
		}
		/// <summary>
		/// Swapping the two parts gives the same hash.
		/// </summary>
		public override int GetHashCode()
		{
			int temp_int = (this.m_Real.GetHashCode() ^ this.m_Imag.GetHashCode());

			return temp_int;
		}
		public static double imag(Komplex Z)
		{
			return Z.Imag;
		}
		public static Komplex Polar(double Radius, double RiWi)
		{
			Komplex temp_Komplex = new Komplex((Radius * Math.Cos(RiWi)), (Radius * Math.Sin(RiWi)));
			return temp_Komplex;
		}

		public static double real(Komplex Z)
		{
			return Z.Real;
		}

		public double Imag
		{
			get
			{
				return this.m_Imag;
			}
			set
			{
				this.m_Imag = value;
			}
		}
		public double Real
		{
			get
			{
				return this.m_Real;
			}
			set
			{
				this.m_Real = value;
			}
		}
		/// <summary>
		/// Shares its field with Real, and Y shares its field with Imag.
		/// </summary>
		public double X
		{
			get
			{
				return this.m_Real;
			}
			set
			{
				this.m_Real = value;
			}
		}
		public double Y
		{
			get
			{
				return this.m_Imag;
			}
			set
			{
				this.m_Imag = value;
			}
		}
	}
}
