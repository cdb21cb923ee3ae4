/*
 * Holds one request parameter as a name, string value and RestSharp parameter type.
 */
using System;

namespace RequestParameters
{
    struct RequestParameter
    {
        public string Name;

        public string Value;

        public RestSharp.ParameterType Type;
    }
}
