/*
 * A sequence entry whose input field holds a routine name, read back with getSequenceName for S
 * lines.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class SequenceModule : Module
{
    public TMP_InputField sequenceInputField;

    public override void configure(string name)
    {
        sequenceInputField.text = name;
    }

    public string getSequenceName()
    {
        return sequenceInputField.text;
    }
}
