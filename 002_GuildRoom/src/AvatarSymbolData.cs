using System;
using System.Collections.Generic;
using System.Linq;

public class AvatarSymbolData
{
    public void dispose() {  }
    public string[] getJobSymS() {  return default; }
    public string[] getSexSymS() {  return default; }
    public string[] getSiteSymS() {  return default; }
    public string[] getWepSymS() {  return default; }
}
