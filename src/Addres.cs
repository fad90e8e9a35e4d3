/*
 * Enumerates address choices, with None as the zero default value.
 */
using UnityEngine;

public enum Addres
{
    None = 0,
    AddresInNet,//内网联系
    AddresShangWu,//商务联系
    AddresCeshi2,
}
