<script type="text/javascript">
// Shared by the EditControls of a page (registered once).
// Keeps a text input within maxLength characters.
function checkInputLength(input, maxLength, length)
{
	if (maxLength > 0 && length > maxLength)
	{
		input.value = input.value.substring(0, maxLength);
		alert("The text is limited to " + maxLength + " characters.");
	}
}
// Puts the cursor into the input whose client id is given.
function setFocus(id)
{
	var input = document.getElementById(id);
	if (input != null && input.focus)
	{
		input.focus();
	}
}
</script>
