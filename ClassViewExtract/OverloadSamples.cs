    
/// <summary>
/// Declares methods with varied value and ref parameter lists; each returns a fixed value without
/// reading its arguments.
/// </summary>
public class OverloadSamples
{ 
    public int TestMethod_Class2(int nA, double dblB, ref string strC, decimal decD) { return (10); }
    public bool TestMethod2_Class2() { return (true); }
    public void TestMethod3_Class2() { } // No body
    public string TestMethod4_Class2(string strA, decimal decB) { return (string.Empty); }
    /// <summary>
    /// These two overloads differ only by the trailing int, so argument count picks one.
    /// </summary>
    public double TestMethod5_Class2(ref int nA, ref double dblB, ref long lngC) { return (0d); }
    public double TestMethod5_Class2(ref int nA, ref double dblB, ref long lngC, int nD) { return (0d); }
}
