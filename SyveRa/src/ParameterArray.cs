using System.Collections.Generic;

namespace SyveRa
{
    /// <summary>
    /// The value of a Parameter of type "ParameterArray": the nested Parameter elements, in order.
    /// InstanceParameter finds this type by its name in the SyveRa namespace.
    /// </summary>
    public class ParameterArray
    {
        public List<InstanceParameter> List = new List<InstanceParameter>();
    }
}
