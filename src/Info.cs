/*
 * Holds the shape of the saved board JSON: an Info with lists of Node and Block entries. Json.NET
 * maps each property by its name.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Info
{
    public List<Node> Node { get; set; }
    public List<Block> Block { get; set; }
}

[Serializable]
public class Node
{
    public string Colour { get; set; }
    public float X { get; set; }
    public float Y { get; set; }
    public float Localx { get; set; }
    public float Localy { get; set; }
    public int Score { get; set; }
}


[Serializable]
public class Block
{
    public int Id { get; set; }
    public int Colour { get; set; }
}
