<?xml version="1.0" encoding="utf-8"?>
<!-- Builds a part's string resources (.resx) from the English texts of 004: every entry whose key
     starts with $prefix, under the key without it (so "Profile_Isx15" becomes "Isx15"). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" indent="yes" encoding="utf-8"/>
  <xsl:param name="prefix"/>
  <xsl:variable name="upper" select="'ABCDEFGHIJKLMNOPQRSTUVWXYZ'"/>
  <xsl:variable name="lower" select="'abcdefghijklmnopqrstuvwxyz'"/>
  <xsl:template match="/">
    <root>
      <resheader name="resmimetype"><value>text/microsoft-resx</value></resheader>
      <resheader name="version"><value>2.0</value></resheader>
      <resheader name="reader"><value>System.Resources.ResXResourceReader, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value></resheader>
      <resheader name="writer"><value>System.Resources.ResXResourceWriter, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value></resheader>
      <!-- Resource names differ by more than case: of keys that differ only by case, the first stays. -->
      <xsl:for-each select="/Contents/Entry[starts-with(@Key, $prefix)]">
        <xsl:if test="not(preceding-sibling::Entry[translate(@Key, $upper, $lower) = translate(current()/@Key, $upper, $lower)])">
          <data name="{substring-after(@Key, $prefix)}" xml:space="preserve"><value><xsl:value-of select="."/></value></data>
        </xsl:if>
      </xsl:for-each>
    </root>
  </xsl:template>
</xsl:stylesheet>
