// Stand-in for Fungus (visual scripting): Flowchart, Block, Command, Say. The tutorial blocks live in scenes that are not
// part of this build, so ExecuteBlock runs no block: it says which block it was asked for and returns.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fungus
{
    public class Flowchart : MonoBehaviour
    {
        public virtual bool HasExecutingBlocks() => false;

        /// <summary>Runs no block (there are none): logs the name and returns false (no block started).</summary>
        public virtual bool ExecuteBlock(string blockName)
        {
            Debug.Log("Fungus: ExecuteBlock " + blockName);
            return false;
        }

        public virtual void SetStringVariable(string key, string value) { }
    }

    public class Block : MonoBehaviour
    {
        [SerializeField] protected List<Command> commandList = new List<Command>();
        public virtual List<Command> CommandList => commandList;
    }

    public abstract class Command : MonoBehaviour { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CommandInfoAttribute : Attribute
    {
        public CommandInfoAttribute(string category, string commandName) { Category = category; CommandName = commandName; }
        public string Category { get; }
        public string CommandName { get; }
    }

    [CommandInfo("Narrative", "Say")]
    public class Say : Command
    {
        [SerializeField] protected string storyText = "";
        public virtual string GetStandardText() => storyText;
        public virtual void SetStandardText(string standardText) { storyText = standardText; }
    }
}
