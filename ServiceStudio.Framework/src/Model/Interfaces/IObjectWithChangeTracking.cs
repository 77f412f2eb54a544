/*
 * Object recording who created it, who last modified and merged it, and when, with all five
 * members settable.
 */
using System;
namespace ServiceStudio.Model.Interfaces
{
    public interface IObjectWithChangeTracking : IObject
    {
        string CreatedBy { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
    }
}
