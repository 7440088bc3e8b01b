/*
 * Checks that a keyboard player and then a pad player join, each at its own spawn point, with
 * panel labels PK1 and PJ2 and the pad on joystick 1.
 */
using UnityEngine;
using Xunit;

public class JoiningTests : Match
{
    [Fact]
    public void PlayersJoinByAKeyAndAPadButtonEachAtItsSpawnPointWithItsPanelLabel()
    {
        TankScript keyboard = Join();
        TankScript pad = Join("Wireless Controller");

        Assert.Equal(new Vector3(-7, 0, -7), keyboard.transform.position);
        Assert.Equal("PK1", PanelText(1, 0));
        Assert.Equal(new Vector3(7, 0, 7), pad.transform.position);
        Assert.Equal("PJ2", PanelText(2, 0));
        Assert.Equal(1, pad.joystick);
        Assert.True(pad.usingController);
    }
}
