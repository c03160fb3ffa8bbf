using System.IO;
using Host;
using UnityEngine;
using Xunit;

public class CarTradeTests : GarageTest
{
}
