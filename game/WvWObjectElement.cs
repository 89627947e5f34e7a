/*
 * One WvW object row: attribute strings, object-kind flags, pass and stationary flags, and a
 * rotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WvWObjectElement
{
    public string[] addAttr;
    public bool isCoreObject;
    public bool isGateDefObject;
    public bool isInstallationWeapon;
    public bool isObeliskObject;
    public bool passFlg;
    public float rot;
    public bool stationaryFlg;
}
