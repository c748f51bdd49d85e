<?xml version="1.0" encoding="utf-8"?>
<!-- The visual Z report: one section per packet, one table per part of the packet. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" encoding="utf-8" indent="yes"/>
  <xsl:template match="/ReportZ">
    <html>
      <head><title>Z report <xsl:value-of select="@Number"/></title></head>
      <body>
        <h1>Z report <xsl:value-of select="@Number"/></h1>
        <xsl:for-each select="Packet">
          <h2>Packet <xsl:value-of select="PacketNumber"/></h2>
          <xsl:for-each select="*[local-name() != 'PacketNumber']">
            <h3><xsl:value-of select="local-name()"/></h3>
            <table border="1">
              <xsl:for-each select=".//*[not(*)]">
                <tr><td><xsl:value-of select="local-name()"/></td><td><xsl:value-of select="."/></td></tr>
              </xsl:for-each>
            </table>
          </xsl:for-each>
        </xsl:for-each>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
