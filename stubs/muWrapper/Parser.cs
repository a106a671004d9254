// Ersatz für muWrapper.Parser (C#-Hülle von muParser): ruft die C-Schnittstelle von libmuparser (mupCreate, mupSetExpr, mupEval ...) auf.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace muWrapper
{
    public class Parser : IDisposable
    {
        public enum EBaseType
        {
            tpDOUBLE = 0,
            tpINT = 1
        }

        private IntPtr m_Handle;
        // Die Variablen müssen leben, solange der Parser ihre Adressen hält.
        private readonly Dictionary<string, ParserVariable> m_Variablen = new Dictionary<string, ParserVariable>();

        public Parser(EBaseType typ)
        {
            m_Handle = Nativ.mupCreate((int)typ);
        }

        ~Parser()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (m_Handle != IntPtr.Zero)
            {
                Nativ.mupRelease(m_Handle);
                m_Handle = IntPtr.Zero;
            }
        }

        public void SetExpr(string ausdruck)
        {
            Nativ.mupSetExpr(m_Handle, ausdruck);
            FehlerPruefen();
        }

        public string GetExpr()
        {
            return Marshal.PtrToStringAnsi(Nativ.mupGetExpr(m_Handle));
        }

        public double Eval()
        {
            double wert = Nativ.mupEval(m_Handle);
            FehlerPruefen();
            return wert;
        }

        public void DefineVar(string name, ParserVariable variable)
        {
            m_Variablen[name] = variable;
            Nativ.mupDefineVar(m_Handle, name, variable.Zeiger);
            FehlerPruefen();
        }

        public void DefineConst(string name, double wert)
        {
            Nativ.mupDefineConst(m_Handle, name, wert);
            FehlerPruefen();
        }

        private void FehlerPruefen()
        {
            if (Nativ.mupError(m_Handle) == 0)
                return;
            ParserException ex = new ParserException(
                Marshal.PtrToStringAnsi(Nativ.mupGetErrorMsg(m_Handle)),
                Marshal.PtrToStringAnsi(Nativ.mupGetExpr(m_Handle)),
                Marshal.PtrToStringAnsi(Nativ.mupGetErrorToken(m_Handle)),
                Nativ.mupGetErrorPos(m_Handle),
                Nativ.mupGetErrorCode(m_Handle));
            Nativ.mupErrorReset(m_Handle);
            throw ex;
        }
    }

    // Eine Variable des Parsers: ein double im nicht verwalteten Speicher, dessen Adresse muParser liest.
    public class ParserVariable
    {
        internal IntPtr Zeiger;

        public ParserVariable() : this(0.0)
        {
        }

        public ParserVariable(double wert)
        {
            Zeiger = Marshal.AllocHGlobal(sizeof(double));
            Value = wert;
        }

        ~ParserVariable()
        {
            if (Zeiger != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(Zeiger);
                Zeiger = IntPtr.Zero;
            }
        }

        public double Value
        {
            get { return BitConverter.Int64BitsToDouble(Marshal.ReadInt64(Zeiger)); }
            set { Marshal.WriteInt64(Zeiger, BitConverter.DoubleToInt64Bits(value)); }
        }
    }

    public class ParserException : Exception
    {
        public ParserException(string meldung, string ausdruck, string token, int position, int code)
            : base(meldung)
        {
            Expression = ausdruck;
            Token = token;
            Position = position;
            Code = code;
        }

        public string Expression { get; private set; }
        public string Token { get; private set; }
        public int Position { get; private set; }
        public int Code { get; private set; }
    }

    internal static class Nativ
    {
        private const string Bib = "muparser";

        [DllImport(Bib)] internal static extern IntPtr mupCreate(int basisTyp);
        [DllImport(Bib)] internal static extern void mupRelease(IntPtr h);
        [DllImport(Bib)] internal static extern void mupSetExpr(IntPtr h, [MarshalAs(UnmanagedType.LPStr)] string ausdruck);
        [DllImport(Bib)] internal static extern IntPtr mupGetExpr(IntPtr h);
        [DllImport(Bib)] internal static extern double mupEval(IntPtr h);
        [DllImport(Bib)] internal static extern void mupDefineVar(IntPtr h, [MarshalAs(UnmanagedType.LPStr)] string name, IntPtr variable);
        [DllImport(Bib)] internal static extern void mupDefineConst(IntPtr h, [MarshalAs(UnmanagedType.LPStr)] string name, double wert);
        [DllImport(Bib)] internal static extern byte mupError(IntPtr h);
        [DllImport(Bib)] internal static extern void mupErrorReset(IntPtr h);
        [DllImport(Bib)] internal static extern IntPtr mupGetErrorMsg(IntPtr h);
        [DllImport(Bib)] internal static extern IntPtr mupGetErrorToken(IntPtr h);
        [DllImport(Bib)] internal static extern int mupGetErrorPos(IntPtr h);
        [DllImport(Bib)] internal static extern int mupGetErrorCode(IntPtr h);
    }
}
