/*
 * A condition that adds nothing to its base; it only forwards both constructor arguments.
 */
using System;

namespace WPFClasses
{
    public class Filter_Lookup : Filter_Condition
    {
        public Filter_Lookup(Type etp, string prop): base(etp, prop)
        {
        }
    }

}
