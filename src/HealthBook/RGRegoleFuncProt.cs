using System.Collections.Generic;

namespace HealthBook
{
    /// <summary>
    /// A command of the redirect service (its "rgregole" protocol), sent and answered as JSON:
    /// the function to run, its parameters and, in the answer, the value it returned.
    /// </summary>
    public class RGRegoleFuncProt
    {
        public string FuncName { get; set; }
        /// <summary>The parameters are handed to the function by reference.</summary>
        public bool ByRef { get; set; }
        public List<string> Params { get; set; } = new List<string>();
        public object RetValue { get; set; }

        public RGRegoleFuncProt()
        {
        }

        public RGRegoleFuncProt(string funcName, bool byRef = false)
        {
            FuncName = funcName;
            ByRef = byRef;
        }

        public void AddParamByRef(string param)
        {
            Params.Add(param);
        }
    }
}
