/*
 * Holds a string property backed by a private field, plus methods with assorted value and ref
 * parameters that return fixed values and ignore their arguments; System supplies DateTime.
 */
using System;
    
public class SignatureSamples
{
    /// <summary>
    /// Stays null until the setter runs, so the getter returns null before any assignment.
    /// </summary>
    private string m_strTest;

    public string TestProperty_Class1
    {
        get { return m_strTest; }
        set { m_strTest = value; }
    }
    public int TestMethod_Class1(int nA, double dblB, ref string strC, decimal decD) { return (0); }
    public bool TestMethod2_Class1() { return (true); }
    public string TestMethod3_Class1(int nA, double dblB) { return (string.Empty); }
    public bool TestMethod4_Class1(ref int nA, ref double dblB, string strC) { return (true); }
    public void TestMethod5_Class1(double dblA, ref string strB, ref decimal decC) {   } //No body
    /// <summary>
    /// The DateTime parameter here is why System is imported.
    /// </summary>
    public decimal TestMethod6_Class1(int nA, double dblB, ref string strC, decimal decD, DateTime dtE) { return (decimal.Zero); }
    public double TestMethod7_Class1(ref int nA, ref double dblB, ref string strC, decimal decD) { return (0d); }
    public string TestMethod8_Class1(string strA, decimal decB, int nC, double dblD) { return (string.Empty); }
}
