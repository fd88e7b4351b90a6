/*
 * One counted stat of the profile: its eUserStats id and value.
 */
using System;

[Serializable]
public class UserStat
{
    public int sID;
    public int val;
}
