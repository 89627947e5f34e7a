/*
 * Empty type that FieldInfoAcquisition.GetFieldInfo returns for fields the server listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WvWMenu
{
public class FieldInfo
{

}
}
