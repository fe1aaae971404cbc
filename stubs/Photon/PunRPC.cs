/*
 * An attribute with no members; it only tags code and holds no data.
 */
using System;

public class PunRPC : Attribute
{
}
