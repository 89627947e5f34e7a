using System;
using System.Collections.Generic;
using System.Linq;

public class JobData : DatTable<JobElement>
{
    public void FindByIndex(int a0) {  }
    public JobElement FindByJobID(int a0) { return FindRow(a0); }
    public JobElement[] FindElementsByFormer(int a0) { return FindRows(a0).ToArray(); }
    public void GetBaseJob(object a0) {  }
    public int GetElementCount() {  return default; }
    public string GetFullName(int a0) {  return default; }
    public int GetJobIndex(int a0) { return FindRowIndex(a0); }
    public JobElement GetNovice() { return FindRow(); }
    public string GetShortName(int a0) {  return default; }
    public List<JobElement> GetThirdJobElements(int a0) { return FindRows(a0); }
}
