using System;
using System.Collections.Generic;
using System.Linq;

public class LoginBonussData : DatTable<LoginBonussElement>
{
    public LoginBonussElement find(int a0) { return FindRow(a0); }
    public LoginBonussElement getFinalDay() { return FindRow(); }
}
