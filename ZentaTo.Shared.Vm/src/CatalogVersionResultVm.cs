/*
 * Groups version data in one result: VersionResultVm holds a list of per-catalog
 * CatalogVersionResultVm entries plus a single AppVersionVm. The app Version is a string while
 * catalog versions are ints.
 */
using System;
using System.Collections.Generic;

namespace ZentaTo.Shared.Vm
{
    public class VersionResultVm
    {
        public List<CatalogVersionResultVm> Catalogs { get; set; }
        public AppVersionVm AppVersion { get; set; }
    }

    public class CatalogVersionResultVm
    {
        public int Id { get; set; }
        public int Version { get; set; }
    }

    public class AppVersionVm
    {
        public string Version { get; set; }
        public string Features { get; set; }
        public bool Required { get; set; }
    }
}
