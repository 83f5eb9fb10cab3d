/*
 * Checks that the Int16 and Int32 encrypted wrappers return the value they hold. It also checks
 * that, once the plain copy in the private oriValue field is overwritten, the wrappers still
 * return the held value and send one report to Encryption.CheatDeal.
 */
using System.Collections.Generic;
using System.Reflection;
using XSangoCommon;
using Xunit;

public class EncryptionTests
{
    // Stands for a memory editor that rewrites the plain copy of the value.
    static void Tamper(object value, object forged)
    {
        // GetField gives null if the type has no private instance field of that name, and SetValue
        // would then throw.
        value.GetType().GetField("oriValue", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(value, forged);
    }

    [Fact]
    public void Int16GivesBackTheStoredValueAndReportsATamperedOne()
    {
        var reports = new List<string>();
        // CheatDeal is static, so each test points it at its own list and sets it back to null at
        // the end.
        Encryption.CheatDeal = reports.Add;
        var value = new Int16Encryption(120);
        value.Encryption(-7);
        Assert.Equal(-7, value.Decryption());
        Assert.Empty(reports);

        // The forged value is cast to short because FieldInfo.SetValue does not narrow a boxed int
        // into a short field.
        Tamper(value, (short)9999);
        Assert.Equal(-7, value.Decryption());
        Assert.Single(reports);
        Encryption.CheatDeal = null;
    }

    [Fact]
    public void Int32GivesBackTheStoredValueAndReportsATamperedOne()
    {
        var reports = new List<string>();
        Encryption.CheatDeal = reports.Add;
        var value = new Int32Encryption(2000000000);
        Assert.Equal(2000000000, value.Decryption());
        Assert.Empty(reports);

        Tamper(value, 5);
        // The wrapper returns its hidden value, not the forged 5, and the mismatch produces one
        // report.
        Assert.Equal(2000000000, value.Decryption());
        Assert.Single(reports);
        Encryption.CheatDeal = null;
    }
}
