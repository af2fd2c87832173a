// Stand-in for the sign-in SDK (stubs/Funplus): a sign-in service is not rebuilt. It keeps the
// bound account types in memory, offers the types the host allows (all by default) and reports
// success for every bind and unbind.
using System;
using System.Collections.Generic;

namespace Funplus
{
    public class FunplusAccount
    {
        public static FunplusAccount Instance = new FunplusAccount();

        public readonly HashSet<FunplusAccountType> offered = new HashSet<FunplusAccountType>((FunplusAccountType[])Enum.GetValues(typeof(FunplusAccountType)));

        private HashSet<FunplusAccountType> bound = new HashSet<FunplusAccountType>();

        public bool IsOffered(FunplusAccountType type)
        {
            return offered.Contains(type);
        }

        public bool IsBound(FunplusAccountType type)
        {
            return bound.Contains(type);
        }

        public int BoundCount
        {
            get { return bound.Count; }
        }

        public void Bind(FunplusAccountType type, Action<bool> callback)
        {
            bound.Add(type);
            callback(true);
        }

        public void Unbind(FunplusAccountType type, Action<bool> callback)
        {
            bound.Remove(type);
            callback(true);
        }
    }
}
