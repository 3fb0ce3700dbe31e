/*
 * Holds a player's name, money, avatar and seat position; InitData sets the first three together,
 * and after that only money and position can change.
 */
using UnityEngine;

public class PlayerObject
{
    string username;
    long money;
    string avatar;
    int pos;

    public PlayerObject()
    {

    }

    public void InitData(string uname, long money, string avatar)
    {
        username = uname;
        this.money = money;
        this.avatar = avatar;
    }

    public string UNAME
    {
        get { return username; }
    }

    public long MONEY
    {
        get { return money; }
        set { money = value; }
    }

    public string AVATAR
    {
        get { return avatar; }
    }

    public int POSITION
    {
        get { return pos; }
        set { pos = value; }
    }
}
