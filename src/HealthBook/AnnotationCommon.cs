/*
 * Abstract base class whose GetJSON uses Json.NET to serialize the runtime subclass instance,
 * including its public properties, into a JSON string.
 */
using System;
using Newtonsoft.Json;

namespace HealthBook
{
    public abstract class AnnotationCommon
    {
        public AnnotationCommon(AnnotationBean oAnnotationBean)
        {

        }
        public String GetJSON()
        {
            return JsonConvert.SerializeObject(this);
        }

    }
}
